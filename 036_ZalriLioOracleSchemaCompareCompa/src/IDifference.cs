namespace ZalriLio.Oracle.SchemaCompare.Comparison
{
	/// <summary>
	/// Represents a comparison of one or more objects
	/// </summary>
	public interface IDifference
	{
		/// <summary>
		/// The overall comparison status of this object against its corresponding objects in the source and target models respectively
		/// </summary>
		ComparisonStatus ComparisonStatus { get; }

		/// <summary>
		/// The DatabaseComparison that produced this difference
		/// </summary>
		DatabaseComparison Comparison { get; }

		/// <summary>
		/// The object in the source model, if it exists
		/// </summary>
		object ObjectInSource { get; }

		/// <summary>
		/// The object in the target model, if it exists
		/// </summary>
		object ObjectInTarget { get; }
	}
}
