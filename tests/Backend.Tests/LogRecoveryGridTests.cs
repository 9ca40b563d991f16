using System;
using System.Collections.Generic;
using System.Drawing;
using Xunit;
using ZalriLio.LogRescue.Engine;
using ZalriLio.LogRescue.Engine.Helpers;
using ZalriLio.LogRescue.Engine.LogEntries;
using ZalriLio.LogRescue.Engine.SqlLogDataTypes;
using ZalriLio.LogRescue.Grid;

namespace Backend.Tests
{
    /// <summary>
    /// LogRecovery's results grid (browsing log operations): the lightweight grid over log
    /// entries built here, asking its owner for rows, cells and check boxes as the results view
    /// does, drawn through 067's operation and table renderers.
    /// </summary>
    public class LogRecoveryGridTests
    {
        private static LogEntryExtract Entry(uint block, LogEntryExtract.SimpleOperation operation, int table)
        {
            var details = new LogTransaction.TransactionDetails(new TransactionID(0, block), new DateTime(2026, 1, 1).AddMinutes(block), 5);
            var lex = new LogEntryExtract(new LogSequenceNumber(1, block, 1), (LogEntry.LogOperation)0, details, table, 1, 0, 0);
            lex.OperationValue = operation;
            return lex;
        }

        /// <summary>
        /// Each entry is a row; grouped by table, a group's check box checks every entry of
        /// that table (through the owner's SetCellCheck), and the rows draw through the renderers.
        /// </summary>
        [Fact]
        public void GridGroupsByTableAndChecksAGroupsEntries()
        {
            var names = new Dictionary<int, string> { { 101, "dbo.Orders" }, { 202, "dbo.Customers" } };
            var entries = new List<LogEntryExtract>
            {
                Entry(10, LogEntryExtract.SimpleOperation.InsertRow, 101),
                Entry(20, LogEntryExtract.SimpleOperation.DeleteRow, 202),
                Entry(30, LogEntryExtract.SimpleOperation.UpdateRow, 101),
            };
            var operation = new Column("Operation", 120);
            var table = new Column("Table", 150);
            using (var grid = new LightweightGrid())
            {
                grid.Size = new Size(400, 160);
                grid.ShowCheckboxes = true;
                grid.NoDataMessage = "No matches";
                grid.AddColumn(operation, new OperationCellRenderer());
                grid.AddColumn(table, new TextOrDashCellRenderer());
                grid.GetData += (s, e) => e.GridRegions.Add(new GridRegion(0, entries.Count));
                grid.GetCell += (s, e) => e.Value = e.Column == operation ? (object)entries[e.Row] : names[entries[e.Row].TableID];
                grid.GetCellCheck += (s, e) => e.Value = entries[e.Row].UserSelected;
                grid.SetCellCheck += (s, e) => entries[e.Row].UserSelected = e.Value;

                grid.Start(false, false);
                Assert.Equal(3, grid.VisibleRowCount);

                grid.GroupBy(table);
                Assert.Equal(5, grid.VisibleRowCount);
                Assert.Equal(new[] { 0, 2 }, grid.GetNearestActualRows(0));
                grid.SetChecked(0, true);
                Assert.Equal(new[] { true, false, true }, entries.ConvertAll(e => e.UserSelected).ToArray());

                grid.ExpandToActualRow(1);
                Assert.Equal(1, grid.SelectedActualRow);
                Assert.Equal(4, grid.GetVisibleRowIndex(1));

                using (var bitmap = new Bitmap(400, 160))
                {
                    grid.DrawToBitmap(bitmap, new Rectangle(0, 0, 400, 160));
                }
                grid.RemoveGrouping();
                Assert.Equal(3, grid.VisibleRowCount);
            }
        }

        /// <summary>
        /// The pointer leaving the grid over a header hot spot raises no press; over the spot
        /// pressed before, it deactivates that spot.
        /// </summary>
        [Fact]
        public void LeavingTheGridOverAHotSpotRaisesNoPress()
        {
            using (var grid = new LightweightGrid())
            {
                var spots = new HotSpotCollection(grid);
                var spot = new HotSpot(new Rectangle(0, 0, 100, 20), HitRegionShape.Heading);
                var raised = new List<string>();
                spot.Pressed += (s, e) => raised.Add("Pressed");
                spot.Deactivated += (s, e) => raised.Add("Deactivated");
                spots.Add(spot);

                spots.OnMouseLeave(10, 10);
                Assert.Empty(raised);
                spots.OnMouseDown(10, 10);
                spots.OnMouseLeave(10, 10);
                Assert.Equal(new[] { "Deactivated" }, raised);
            }
        }
    }
}
