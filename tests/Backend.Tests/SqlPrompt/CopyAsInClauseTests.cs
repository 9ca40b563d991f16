using System;
using System.Collections.Generic;
using System.Data;
using Xunit;
using ZalriLio.SQLPrompt.CommonUI.Commands.MenuCommands;
using ZalriLio.SQLPrompt.CommonUI.Editor.ResultsGrid;
using ZalriLio.SQLPrompt.UsageReporting.UsageData.Capabilities;
using ZalriLio.SqlPrompt.Core.Licensing;
using ZalriLio.SqlPrompt.Metadata.Engine;
using ZalriLio.SqlPrompt.Metadata.Options;

namespace Backend.Tests.SqlPrompt
{
    /// <summary>
    /// Issue 19: the results grid's "Copy as IN clause" command, offered for one column and
    /// copying its distinct values as an IN list.
    /// </summary>
    public class CopyAsInClauseTests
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
            public ConnectionProperties GetConnectionProperties() => null;

            public IEnumerable<ResultsGridSelection> GetSelections()
            {
                var schema = new DataTable();
                foreach (var name in new[] { "BaseColumnName", "DataTypeName" })
                    schema.Columns.Add(name, typeof(string));
                foreach (var name in new[] { "ColumnSize", "NumericPrecision", "NumericScale" })
                    schema.Columns.Add(name, typeof(int));
                schema.Rows.Add("Id", "int", 4, 10, 0);
                schema.Rows.Add("Name", "nvarchar", 50, 0, 0);
                var values = new object[] { 7, 9, 7 };
                yield return new ResultsGridSelection(1, 1, Width, 3, new[] { 0, 1 }, schema,
                    (column, row) => new ResultsGridCell(column, row) { CellData = values[row - 1] });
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
            Assert.Equal("IN" + nl + "(" + nl + "7," + nl + "9" + nl + ")" + nl, System.Windows.Forms.Clipboard.GetText());
        }
    }
}
