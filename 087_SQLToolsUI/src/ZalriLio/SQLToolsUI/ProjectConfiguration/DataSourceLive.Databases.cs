namespace ZalriLio.SQLToolsUI.ProjectConfiguration
{
	public partial class DataSourceLive
	{
		/// <summary>
		/// The asynchronous updates the one-shot update timer waits for; its tick sets it back to
		/// none. (Nothing in this version starts the timer or reads the count.)
		/// </summary>
		private int UpdateCount { get; set; }

		/// <summary>
		/// Fills the database list with the chosen server's databases, read with the chosen
		/// credentials (none for Windows authentication); force reads past the cache.
		/// </summary>
		public void RefreshDatabases(bool force)
		{
			ServerCredentials credentials = NeedPassword
				? new ServerCredentials(m_Server.Text, m_Username.Text, m_Password.Text)
				: new ServerCredentials(m_Server.Text, null, null);
			FetchResultsAsync(m_Database, Fetch, force, credentials);
		}
	}
}
