namespace ZalriLio.SQLDataCompare.CommandLine
{
	/// <summary>
	/// Custom Exit Codes
	/// </summary>
	/// <remarks>
	/// Exit Codes 62, 63 and 65 - 125 are available for application specific use
	/// </remarks>
	public enum CustomExitCodes
	{
		/// <summary>
		/// Returned from Runner.Run if there is nothing to compare in the project file
		/// </summary>
        NothingToCompare = 62,

		/// <summary>
		/// Returned from Runner.Run if the databases are identical
		/// </summary>
        IdenticalDatabases = 63
	}
}
