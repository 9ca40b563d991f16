/*
 * Prints the table difference summary. Each TableDifference is wrapped in a TableDifferenceItem,
 * and all items share one ColumnWidths. DiffPrinter's PrintSummary then gets the list with a
 * filter that accepts every item.
 */
using ZalriLio.DalbeBex.Engine;
using ZalriLio.SQLDataCompare.Engine;
using ZalriLio.Shared.Utils;
using ZalriLio.Shared.Utils.Collections;
using ZalriLio.Shared.Utils.CommandLine;
using ZalriLio.SQLToolsCommandLine;

/// <summary>
/// Helper class for printing out the table difference report
/// </summary>
internal sealed class TableDifferencePrinter : DiffPrinter
{
	private readonly ZalriLio.SQLDataCompare.CommandLine.CommandProcessor owner;

	internal TableDifferencePrinter(ZalriLio.SQLDataCompare.CommandLine.CommandProcessor owner)
	{
		this.owner = owner;
	}

	/// <summary>
	/// Prints the table difference report
	/// </summary>
	internal void PrintDifferences(Database RawDB1, Database RawDB2, TableDifferences TableDifferences)
	{
		IColumnWidths columnWidths = new ColumnWidths();
		PrintSummary(RawDB1, RawDB2,
			System.Linq.Enumerable.ToList(System.Linq.Enumerable.Select(TableDifferences, delegate(TableDifference d)
			{
				// Every item gets the owner processor and the same widths, so all rows line up.
				return new TableDifferenceItem(owner, d, columnWidths);
			})), delegate {return true;}, columnWidths);
	}

	private sealed class ColumnWidths : IColumnWidths
	{
		private readonly int objectName;

		public ColumnWidths()
		{
			// The name column takes whatever console width the fixed columns leave, minus one. On
			// an 80-column console, 80 - 16 - 13 - 4 - 4 - 1 gives 42.
			objectName = ConsoleHelper.Columns - ObjectType - RecordsCount - DB1Status - DB2Status - 1;				
		}

		public int ObjectType
		{
			get { return 16; }
		}

		public int ObjectName
		{
			get { return objectName; }
		}

		public int RecordsCount
		{
			get { return 13; }
		}

		public int DB1Status
		{
			get { return 4; /*4 digits*/ }
		}

		public int DB2Status
		{
			get { return 4; /*4 digits*/ }
		}
	}
}
