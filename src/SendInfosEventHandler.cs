namespace FlickrExplorer
{
	/// <summary>
	/// Signature for events that pass a SendInfosEventArgs to listeners.
	/// </summary>
	public delegate void SendInfosEventHandler(object sender, SendInfosEventArgs e) ;

	/// <summary>
	/// A progress comment, with the current step out of a total when the sender has one.
	/// </summary>
	public class SendInfosEventArgs : System.EventArgs
	{
		private string _Comment;
		private int _Current;
		private int _Total;

		public SendInfosEventArgs(string comment) : this(comment, 0, 0)
		{
		}
		public SendInfosEventArgs(string comment, int current, int total)
		{
			_Comment = comment ;
			_Current = current ;
			_Total = total ;
		}
		public string Comment
		{
			get{ return _Comment ; }
		}
		public int Current
		{
			get{ return _Current ; }
		}
		/// <summary>
		/// Zero when the event carries a comment only.
		/// </summary>
		public int Total
		{
			get{ return _Total ; }
		}
	}
}
