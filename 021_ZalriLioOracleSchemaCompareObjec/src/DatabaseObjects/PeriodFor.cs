/*
 * Describes a period on a table: its name, its start and end names and a flag. The constructor
 * fixes Parent, and every other value is set internally afterwards.
 */
using ZalriLio.Oracle.SchemaCompare.ObjectModel.Interfaces;

namespace ZalriLio.Oracle.SchemaCompare.ObjectModel.DatabaseObjects
{
	public class PeriodFor : IPeriodFor
	{
		public PeriodFor(ITable parent)
		{
			Parent = parent;
		}

		public ISchemaCompareDatabase Database { get; internal set; }

		public string Name { get; internal set; }

		public string FullyQualifiedName { get; internal set; }

		public ITable Parent { get; private set; }

		public bool Flags { get; internal set; }

		public string PeriodStart { get; internal set; }

		public string PeriodEnd { get; internal set; }
	}
}
