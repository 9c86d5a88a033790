namespace FlickrExplorer
{
	/// <summary>
	/// Signature for events that pass a SendInfosEventArgs to listeners.
	/// </summary>
	public delegate void SendInfosEventHandler(object sender, SendInfosEventArgs e) ;
}
