namespace ZalriLio.Oracle.SchemaCompare.Comparison.Differences
{
	/// <summary>
	/// Interface representing an object that can be a combination of other object differences
	/// </summary>
	public interface IHasParentSchemaObjectDifference
	{
		/// <summary>
		/// Return the schema object that owns this object
		/// Typically a schema object will return itself
		/// </summary>
		/// <returns>A schemaobjectdifference instance representing this objects parent schema object</returns>
		ISchemaObjectDifference GetParent();
	}
}
