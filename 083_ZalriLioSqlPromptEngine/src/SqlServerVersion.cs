namespace ZalriLio.SqlPrompt.Engine
{
	/// <summary>
	/// Enumeration of SQL Server versions
	/// </summary>
	public enum SqlServerVersion
	{
		/// <summary>
		/// Unknown version
		/// </summary>
		Unknown,
		/// <summary>
		/// SQL Server 7.0
		/// </summary>
		Sql70,
		/// <summary>
		/// SQL Server 2000
		/// </summary>
		Sql2000,
		/// <summary>
		/// SQL Server 2005
		/// </summary>
		Sql2005,
        /// <summary>
        /// Development name of SQL Server 2008
        /// </summary>
        Katmai,
        /// <summary>
        /// SQL Server 2008
        /// </summary>
        Sql2008
    }
}
