namespace DatabaseConnection
{
	/// <summary>
	/// Name and login information of a server or database.
	/// </summary>
	internal class ConnectionSettings
	{
		public string Name;
		/// <summary>
		/// Integrated security is the default, and in that case the user name and password are not
		/// used.
		/// </summary>
		public bool UseIntegratedSecurity = true;
		public string LastError = string.Empty;
		[ZalriLio.Util.DoNotCapture]
		public string UserName = string.Empty;
		[ZalriLio.Util.DoNotCapture]
		public string Password = string.Empty;
	}
}
