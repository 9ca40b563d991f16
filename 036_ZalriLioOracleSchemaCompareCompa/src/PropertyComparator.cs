using System.ComponentModel;
using System.Reflection;

namespace ZalriLio.Oracle.SchemaCompare.Comparison
{
	/// <summary>
	/// Controls how the data in a property is extracted from the ObjectModel for comparison
	/// </summary>
	[EditorBrowsable(EditorBrowsableState.Never)]
	[Obfuscation(Exclude = false)]
	public enum PropertyComparator
	{
		/// <summary>
		/// This option is currently unused.
		/// </summary>
		Equals,
		/// <summary>
		/// This option is currently unused.
		/// </summary>
		Equivalent,
		/// <summary>
		/// This option is currently unused.
		/// </summary>
		Custom,
		/// <summary>
		/// Specifies that the attributed member is a plsql string whose formatting should be ignored during comparison.
		/// </summary>
		Plsql,
		/// <summary>
		/// Specifies that the attributed member is a sql string whose formatting should be ignored during comparison.
		/// </summary>
		Sql,
		/// <summary>
		/// This option is currently unused.
		/// </summary>
		Schema,
		/// <summary>
		/// This option is currently unused.
		/// </summary>
		SqlColumn,
		/// <summary>
		/// Specifies that the object is a database level object, and thus should be excluded from the synchronisation entirely
		/// </summary>
		DatabaseLevel,
		/// <summary>
		/// This option is currently unused.
		/// </summary>
		IgnoreObjectNames,
	}
}
