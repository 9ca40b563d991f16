using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Threading;
using DocumentFormat.OpenXml.Packaging;
using DocumentFormat.OpenXml.Spreadsheet;
using Xunit;
using ZalriLio.SQLPrompt.CommonUI.Commands.MenuCommands;
using ZalriLio.SQLPrompt.CommonUI.Editor.ResultsGrid;
using ZalriLio.SQLPrompt.CommonUI.Excel;
using ZalriLio.SQLPrompt.UsageReporting.UsageData.Capabilities;
using ZalriLio.SqlPrompt.Core.Licensing;
using ZalriLio.SqlPrompt.Metadata.Engine;
using ZalriLio.SqlPrompt.Metadata.Options;

namespace Backend.Tests.SqlPrompt
{
    /// <summary>
    /// The results grid's commands: "Copy as IN clause", offered for one column and
    /// copying its distinct values as an IN list, and "Open in Excel", writing the selection to a
    /// workbook under a header row.
    /// </summary>
    public class ResultsGridCommandsTests
    {
        private sealed class Licensed : ILicensingStatus
        {
            public event Action LicenseChanged { add { } remove { } }
            public bool IsEnabled => true;
            public bool IsActivated => true;
            public Edition Edition => default;
        }

        private sealed class Grid : IResultsWindow
        {
            public int Width;
            public object[] Column = { "Price", "float", 8, 53, 0 };
            public object[] Values = { 7.5, 9.25, 7.5 };
            public ConnectionProperties GetConnectionProperties() => null;

            public IEnumerable<ResultsGridSelection> GetSelections()
            {
                var schema = new DataTable();
                foreach (var name in new[] { "BaseColumnName", "DataTypeName" })
                    schema.Columns.Add(name, typeof(string));
                foreach (var name in new[] { "ColumnSize", "NumericPrecision", "NumericScale" })
                    schema.Columns.Add(name, typeof(int));
                schema.Rows.Add(Column);
                schema.Rows.Add("Name", "nvarchar", 50, 0, 0);
                yield return new ResultsGridSelection(1, 1, Width, Values.Length, new[] { 0, 1 }, schema,
                    (column, row) => new ResultsGridCell(column, row) { CellData = Values[row - 1] });
            }
        }

        [Fact]
        public void OneColumnIsCopiedAsAnInListOfItsDistinctValues()
        {
            var grid = new Grid { Width = 2 };
            var command = new CopyAsInClauseMenuCommand(new Licensed(), grid, new CapabilityUsagePersister());
            Assert.False(command.Enabled);

            grid.Width = 1;
            Assert.True(command.Visible);
            command.Execute();

            var nl = Environment.NewLine;
            Assert.Equal("IN" + nl + "(" + nl + "7.5," + nl + "9.25" + nl + ")" + nl, System.Windows.Forms.Clipboard.GetText());
        }

        [Fact]
        public void SelectionIsWrittenAsAWorkbookUnderItsColumnNames()
        {
            Assert.Equal(new[] { "Price", "7.5", "9.25", "7.5" }, WorkbookRows(new Grid { Width = 1 }));
        }

        private static List<string> WorkbookRows(Grid grid)
        {
            var stream = new MemoryStream();
            new ExcelWriter().WriteSelectionAsExcel(grid.GetSelections().ToList(), stream, CancellationToken.None);

            using (var doc = SpreadsheetDocument.Open(new MemoryStream(stream.ToArray()), false))
            {
                return doc.WorkbookPart.WorksheetParts.Single().Worksheet.Descendants<Row>()
                          .Select(r => r.Descendants<Cell>().Single().InnerText).ToList();
            }
        }

        [Fact]
        public void WholeNumbersAreWrittenAsPlainNumbers()
        {
            var grid = new Grid { Width = 1, Column = new object[] { "Qty", "int", 4, 10, 0 }, Values = new object[] { 123, -5 } };
            Assert.Equal(new[] { "Qty", "123", "-5" }, WorkbookRows(grid));
        }
    }
}
