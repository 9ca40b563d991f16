/*
 * Queue table object whose PayloadType setter keeps the derived schema and name parts in step, and
 * whose Type setter forces a RAW payload when the type is Raw.
 */
using ZalriLio.Oracle.SchemaCompare.ObjectModel.Interfaces;

namespace ZalriLio.Oracle.SchemaCompare.ObjectModel.DatabaseObjects
{
	internal sealed class QueueTable : SchemaObject, IQueueTable
	{
		private QueueTableType m_Type;
		private string m_PayloadType;

		internal QueueTable(string schema, string name, ILiveDatabase database)
			: base(schema, name, database)
		{

		}

		public string PayloadType
		{
			get { return m_PayloadType; }
			internal set
			{
				m_PayloadType = value;
				// A null or empty value leaves PayloadTypeSchema and PayloadTypeName as they were.
				if (!string.IsNullOrEmpty(value))
				{
					// Splits at the first dot: "APP.MSG_T" gives schema APP and name MSG_T, and
					// "A.B.C" gives A and B.C.
					if (value.Contains("."))
					{
						PayloadTypeSchema = value.Substring(0, value.IndexOf(".", System.StringComparison.Ordinal));
						PayloadTypeName = value.Substring(value.IndexOf(".", System.StringComparison.Ordinal) + 1);
					}
					else
					{
						// An unqualified type gets an empty schema rather than null.
						PayloadTypeSchema = string.Empty;
						PayloadTypeName = value;
					}
				}
			}
		}

		public string PayloadTypeName { get; internal set; }

		public string PayloadTypeSchema { get; internal set; }

		public QueueTableType Type
		{
			get { return m_Type; }
			internal set
			{
				m_Type = value;
				// Setting Type to Raw overwrites any payload type set earlier; any other type
				// leaves the payload fields unchanged.
				if (value == QueueTableType.Raw)
				{
					// The PayloadType setter already sets the schema to empty and the name to RAW;
					// the next two lines assign the same values again.
					PayloadType = "RAW";
					PayloadTypeName = "RAW";
					PayloadTypeSchema = string.Empty;
				}
			}
		}

		public ISegmentStorage Storage { get; internal set; }

		public QueueTableSortKey SortKey1 { get; internal set; }

		public QueueTableSortKey? SortKey2 { get; internal set; }

		public bool MultipleConsumers { get; internal set; }

		public decimal TransactionalGrouping { get; internal set; }

		public string Comment { get; internal set; }

		public decimal PrimaryInstance { get; internal set; }

		public decimal SecondaryInstance { get; internal set; }

		public string CompatibleString { get; internal set; }

		public bool Secure { get; internal set; }
	}
}
