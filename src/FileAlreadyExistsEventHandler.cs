namespace FlickrExplorer
{
	/// <summary>
	/// Signature for events raised when a download target already exists.
	/// </summary>
	public delegate void FileAlreadyExistsEventHandler(object sender, FileAlreadyExistsEventArgs e) ;

	/// <summary>
	/// The path of the file that already exists, and the name that a rename would give instead.
	/// </summary>
	public class FileAlreadyExistsEventArgs : System.EventArgs
	{
		private string _FilePath;
		private string _NewFilePath;

		public FileAlreadyExistsEventArgs(string filePath, string newFilePath)
		{
			_FilePath = filePath ;
			_NewFilePath = newFilePath ;
		}
		public string FilePath
		{
			get{ return _FilePath ; }
		}
		public string NewFilePath
		{
			get{ return _NewFilePath ; }
		}
	}
}
