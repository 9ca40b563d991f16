namespace ZalriLio.SQLDataCompare.Engine
{
	/// <summary>
	/// Outcome of mapping a table pair; PartialSuccess means the table compares but some field
	/// pairs do not.
	/// </summary>
	public enum TableMappingStatus
	{
		/// <summary>
		/// A success
		/// </summary>
		Success, 
		/// <summary>
		/// A failure
		/// </summary>
		UnableToCompare,
        /// <summary>
        /// One or more fields failed to compare.
        /// </summary>
        PartialSuccess
	}
}
