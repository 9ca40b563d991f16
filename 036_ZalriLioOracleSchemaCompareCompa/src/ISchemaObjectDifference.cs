using ZalriLio.Oracle.SchemaCompare.ObjectModel;

namespace ZalriLio.Oracle.SchemaCompare.Comparison
{
	/// <summary>
	/// Records differences between schema objects. Only schema objects have an 'Include' property used when generating the upgrade script.
	/// </summary>
	public interface ISchemaObjectDifference : IDifference
	{
		/// <summary>
		/// The schema object in the source model, if it exists
		/// </summary>
		new ISchemaObject ObjectInSource { get; }

		/// <summary>
		/// The schema object in the target model, if it exists
		/// </summary>
		new ISchemaObject ObjectInTarget { get; }

		/// <summary>
		/// If true, this object will be included in the upgrade script
		/// </summary>
		bool Include { get; set; }
	}
}
