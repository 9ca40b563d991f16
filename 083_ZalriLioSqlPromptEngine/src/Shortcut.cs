namespace ZalriLio.SqlPrompt.Engine
{
	/// <summary>
	/// Shortcut indicators of the type of items in a Candidate List
	/// </summary>
	public enum Shortcut
	{
		/// <summary>
		/// Sets a Candidate List to Show All
		/// </summary>
		AllCandidates,
		/// <summary>
		/// Sets a Candidate List to show only Columns
		/// </summary>
		Columns,
		/// <summary>
		/// Sets a Candidate List to show only Tables
		/// </summary>
		Tables,
		/// <summary>
		/// Sets a Candidate List to show only Views
		/// </summary>
		Views,
		/// <summary>
		/// Sets a Candidate List to show only Stored Procedures
		/// </summary>
		StoredProcedures,
		/// <summary>
		/// Sets a Candidate List to show only Functions
		/// </summary>
		Functions,
		/// <summary>
		/// Sets a Candidate List to show only Snippets
		/// </summary>
		Snippets,
        /// <summary>
        /// Sets a Candidate List to show only Multi Select Columns
        /// </summary>
        MultiSelectColumns,
        /// <summary>
        /// Sets a Candidate List to show only Misc
        /// </summary>
        Others
	}
}
