namespace FlickrExplorer
{
	/// <summary>
	/// Signature for events raised when a download target already exists.
	/// </summary>
	public delegate void FileAlreadyExistsEventHandler(object sender, FileAlreadyExistsEventArgs e) ;
}
