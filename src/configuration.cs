/*
 * A plain holder of connection settings: a proxy address, port and credentials, a flag for proxy
 * authentication, the Flickr API key and a FlickrNet.Auth token. Each property reads and writes
 * its backing field with no checks, so every value stays at its default until set. The exception
 * is the API key, which starts as a placeholder string.
 */
namespace FlickrExplorer
{
	public class configuration
	{
		//------------------------------------------
		// Paramètres de connection
		//------------------------------------------
		private string _ProxyAddress;
		private bool _ProxyAuthenticationRequired;
		private string _ProxyUser;
		private string _ProxyPassword;
		/// <summary>
		/// The port is kept as a string, so any parsing into a number is left to whoever reads it.
		/// </summary>
		private string _ProxyPort;
		/// <summary>
		/// This placeholder remains until the APIKey setter replaces it.
		/// </summary>
		private string _APIKey = "YOUR_FLICKR_API_KEY";
		/// <summary>
		/// The token stays null until AuthToken is assigned.
		/// </summary>
		private FlickrNet.Auth _AuthToken;

		//------------------------------------------
		static public string FlickrExplorerSettings = "FlickrExplorerSettings" ;

		public string APIKey
		{
			get{ return _APIKey ; }
			set{ _APIKey = value ; }
		}
		//------------------------------------------
		public configuration()
		{
		}
		//*******************************************
		public string ProxyAddress
		{
			get{ return _ProxyAddress ; }
			set{ _ProxyAddress = value ; }
		}
		//------------------------------------------
		public bool ProxyAuthenticationRequired
		{
			get{ return _ProxyAuthenticationRequired ; }
			set{ _ProxyAuthenticationRequired = value ; }
		}
		//------------------------------------------
		public string ProxyUser
		{
			get{ return _ProxyUser ; }
			set{ _ProxyUser = value ; }
		}
		//------------------------------------------
		public string ProxyPassword
		{
			get{ return _ProxyPassword ; }
			set{ _ProxyPassword = value ; }
		}
		//------------------------------------------
		public string ProxyPort
		{
			get{ return _ProxyPort ; }
			set{ _ProxyPort = value ; }
		}
		//------------------------------------------
		public FlickrNet.Auth AuthToken
		{
			get{ return _AuthToken ; }
			set{ _AuthToken = value ; }
		}
	}
}
