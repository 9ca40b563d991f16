/*
 * Base class for objects owned by a schema. It adds a schema to DatabaseObject's name, builds the
 * qualified name from the two, and holds Options shared by every instance.
 */
using ZalriLio.Oracle.SchemaCompare.ObjectModel.Interfaces;
using ZalriLio.Oracle.Utils;

namespace ZalriLio.Oracle.SchemaCompare.ObjectModel.DatabaseObjects
{
	internal abstract class SchemaObject : DatabaseObject, ISchemaObject
	{
		internal static Options Options
		{
			// Falls back to Options.Default while nothing is assigned, and assigning null brings
			// that fallback back.
			get { return s_Options ?? Options.Default; }
			set { s_Options = value; }
		}

		internal SchemaObject(string schema, string name, ILiveDatabase database)
			: base(name, database)
		{
			// A null schema becomes empty, and interning lets equal schema strings share one
			// instance.
			m_Schema = string.Intern(schema ?? string.Empty) ?? string.Empty;
		}
		public string Schema
		{
			get { return m_Schema; }
		}

		public sealed override string FullyQualifiedName
		{
			get
			{
				return StringUtils.BuildFullyQualifiedName(Schema, Name);
			}
		}
		private readonly string m_Schema;
		private static Options s_Options;
	}
}
