/*
 * Carries a schema's name with its empty and selected flags; instances sort by SchemaName.
 */
using System;

namespace ZalriLio.Oracle.Utils
{
	public class Schema: IComparable<Schema>
	{
		public string SchemaName { get; set; }
		public bool IsEmpty { get; set; }
		public bool IsSelected { get; set; }

		public int CompareTo(Schema other)
		{
			return SchemaName.CompareTo(other.SchemaName);
		}
	}
}
