namespace ZalriLio.Oracle.SchemaCompare.Comparison
{
	/// <summary>
	/// Comparison status for IDifference instances
	/// </summary>
	public enum ComparisonStatus
	{
		/// <summary>
		/// Unknown status
		/// </summary>
		Unknown,
		/// <summary>
		/// All entities compared are equal
		/// </summary>
		Equal,
		/// <summary>
		/// Some of the entities compared are different
		/// </summary>
		Different,
		/// <summary>
		/// The entity exists in the source database, but not in the target
		/// </summary>
		OnlyInSource,
		/// <summary>
		/// The entity exists in the target database, but not in the source
		/// </summary>
		OnlyInTarget,
	}
}
