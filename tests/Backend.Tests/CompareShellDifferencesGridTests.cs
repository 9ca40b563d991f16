using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Xunit;
using ZalriLio.Compare.CommonUI.Shared.Infrastructure.EventAggregation;
using ZalriLio.Compare.CommonUI.Shared.Model;
using ZalriLio.Compare.CommonUI.Shared.Model.Schema;
using ZalriLio.Compare.CommonUI.Shared.Services;
using ZalriLio.DalbeBex.Engine;
using ZalriLio.SqlServer.SharedGUI.Controls.DifferencesGrid;
using ZalriLio.SqlServer.SharedGUI.Forwarders;
using ZalriLio.SqlServer.SharedGUI.Infrastructure.Commands;
using ZalriLio.SqlServer.SharedGUI.Model;
using ZalriLio.SqlServer.SharedGUI.Model.Schema;
using ZalriLio.SqlServer.SharedGUI.Services;
using ZalriLio.SqlServer.SharedGUI.Services.Common;
using ZalriLio.SqlServer.SharedGUI.Services.Settings;

namespace Backend.Tests
{
    public class CompareShellDifferencesGridTests
    {
        // Once two scripts folders are compared, the differences grid is handed one row per
        // difference, with each side's name and how the two stand; closing the project empties it.
        [Fact]
        public void AComparedProjectHandsTheGridOneRowPerDifferenceAndClosingEmptiesIt()
        {
            var left = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
            var right = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
            Directory.CreateDirectory(left);
            Directory.CreateDirectory(right);
            try
            {
                File.WriteAllText(Path.Combine(left, "schema.sql"), "CREATE TABLE dbo.Orders (id INT, total MONEY)\nGO\nCREATE TABLE dbo.Notes (id INT)\nGO\n");
                File.WriteAllText(Path.Combine(right, "schema.sql"), "CREATE TABLE dbo.Orders (id INT)\nGO\n");
                var project = new SqlServerProject(new Project { DataSource1 = new FolderDataSource { Path = left }, DataSource2 = new FolderDataSource { Path = right } });
                var events = new EventAggregator();
                var commands = new CommandService(new UIThreadInvoker());
                var details = new ApplicationDetailsService("CompareShell14 " + Guid.NewGuid().ToString("N"), new Version(13, 1));
                var currentProject = new CurrentProjectService(events, commands, new MainFormSettingsService(details, null, events));
                var grid = new Grid();
                new DifferencesService(new MainFormForwarder(), commands, null, new DifferencesGridControlForwarder { DifferencesGridControl = grid }, events, currentProject);

                var state = (SqlServerComparisonState)new ComparisonService(null).RunPopulationAndComparison(null, project, true, false);
                currentProject.LoadProjectComparisonResults(state);

                var rows = grid.Rows.Cast<ISchemaDifferenceRow>().ToList();
                Assert.Equal(state.Differences.Count, rows.Count);
                var notes = rows.Single(r => r.LFullyQualifiedName != null && r.LFullyQualifiedName.Contains("Notes"));
                Assert.Equal(SchemaDifferenceType.LeftOnly, notes.DifferenceType);
                Assert.False(notes.RExists);
                Assert.Null(notes.RName);
                var orders = rows.Single(r => r.LFullyQualifiedName != null && r.LFullyQualifiedName.Contains("Orders"));
                Assert.Equal(SchemaDifferenceType.Different, orders.DifferenceType);
                Assert.Equal(orders.LFullyQualifiedName, orders.RFullyQualifiedName);

                currentProject.CloseProject();
                Assert.Empty(grid.Rows);
            }
            finally
            {
                Directory.Delete(left, true);
                Directory.Delete(right, true);
            }
        }

        // From the grid: a row's text comparison lines up both sides' scripts, and only the
        // column the source alone has, with the line before it, differs.
        [Fact]
        public void AGridRowsTextComparisonMarksTheColumnOnlyTheSourceHas()
        {
            var left = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
            var right = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
            Directory.CreateDirectory(left);
            Directory.CreateDirectory(right);
            try
            {
                File.WriteAllText(Path.Combine(left, "Orders.sql"), "CREATE TABLE dbo.Orders (id INT, total MONEY)\nGO\n");
                File.WriteAllText(Path.Combine(right, "Orders.sql"), "CREATE TABLE dbo.Orders (id INT)\nGO\n");
                var project = new SqlServerProject(new Project { DataSource1 = new FolderDataSource { Path = left }, DataSource2 = new FolderDataSource { Path = right } });
                var state = (SqlServerComparisonState)new ComparisonService(null).RunPopulationAndComparison(null, project, true, false);

                var orders = SchemaDifferenceRow.CreateRows(state).Cast<ISchemaDifferenceRow>().Single(r => r.DifferenceType == SchemaDifferenceType.Different);
                var text = orders.CreateTextualDifferences();

                Assert.Same(orders, text.DifferenceRow);
                Assert.Equal(new[] { "\t[id] [INT] NULL,", "\t[total] [MONEY] NULL" }, text.ComparisonStrings.Where(l => l.Different).Select(l => l.LeftString));
                Assert.Contains(text.ComparisonStrings, l => l.RightString == "CREATE TABLE [dbo].[Orders]" && !l.Different);
            }
            finally
            {
                Directory.Delete(left, true);
                Directory.Delete(right, true);
            }
        }

        /// <summary>Keeps the rows it was last handed.</summary>
        private sealed class Grid : IDifferencesGridControl
        {
            public List<IDifferenceRow> Rows { get; private set; } = new List<IDifferenceRow>();
            public void Populate(IEnumerable<IDifferenceRow> differenceList) => Rows = differenceList.ToList();
            public string FindPhrase => "";
            public int GroupingStyle { get; set; }
            public bool IsDifferenceSelected => false;
            public void ClearFind() { }
            public void Find(string findPhrase) { }
            public int ApplyFilter(IDifferenceFilter differenceFilter) => 0;
            public void AddSelection(IDifferenceRow diff) { }
            public IEnumerable<IDifferenceRow> GetSelectedDifferences() => Rows.Take(0);
            public IEnumerable<IDifferenceRow> GetIncludedDifferences() => Rows.Where(r => r.Include);
            public void ClearSelection() { }
            public void SelectAllNone(bool include) { }
        }
    }
}
