namespace ZalriLio.Oracle.Compare.EngineController.Shared
{
	/// <summary>
	/// Determines how to group the different types of differences.
	/// </summary>
	public enum GroupingStyle
	{
	   /// <summary>
		/// "DatabaseA to DatabaseB", "Only in DatabaseA", "Only in DatabaseB", "Different", "Equal" 
		/// </summary>
		Comparison,
		
		/// <summary>
		/// No grouping - just one flat list 
		/// </summary>
		Flat,

		/// <summary>
		/// "Tables", "Views", "Procedures", etc
		/// </summary>
		ObjectType,
	}
}
