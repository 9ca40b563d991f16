using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using Xunit;
using ZalriLio.SQLPrompt.CommonUI.Commands.MenuCommands;
using ZalriLio.SQLPrompt.CommonUI.Editor.ResultsGrid;
using ZalriLio.SQLPrompt.UsageReporting.UsageData.Capabilities;
using ZalriLio.SQLPrompt.CommonUI.CodeAnalysis;
using ZalriLio.SqlPrompt.Analysis.Engine.Issues;
using ZalriLio.SqlPrompt.Core.Licensing;
using ZalriLio.SqlPrompt.Metadata.Engine;
using ZalriLio.SqlPrompt.Metadata.Options;
using ZalriLio.SqlPrompt.Metadata.Editor;

namespace Backend.Tests
{
    /// <summary>
    /// Code analysis, issues exported as CSV. The engine that finds the issues
    /// (ScriptAnalyser, RuleCodeAnalysisService, FileAutoFixer) is in no file, so the export is
    /// fed issues made here. The licence refuses, as the stand-ins do.
    /// </summary>
    public class PromptUiCodeAnalysisExportTests
    {
        private sealed class RefusingLicence : ILicence
        {
            public bool Enabled => false;
            public bool IsFeatureEnabled(LicenseFeature feature) => false;
        }

        private sealed class Issue : IAnalysisIssue
        {
            public string Code { get; set; }
            public string Title { get; set; }
            public string Path => null;
            public int Line { get; set; }
            public Selection Area => null;
            public string Context => "";
        }

        [Fact]
        public void AnIssueIsOneCsvRowAndATitleWithCommaAndQuotesIsQuoted()
        {
            var one = new StringWriter();
            new CsvIssuesWriter(one, new RefusingLicence()).WriteIssues(new[] { new Issue { Code = "EX001", Title = "Name \"a\", not *", Line = 4 } }, false);
            Assert.Equal("Code,Issue,Line\r\nEX001,\"Name \"\"a\"\", not *\",4\r\n", one.ToString());
        }

        private sealed class Licensed : ILicensingStatus
        {
            public event Action LicenseChanged { add { } remove { } }
            public bool IsEnabled => true;
            public bool IsActivated => true;
            public Edition Edition => default;
        }

        private sealed class Grid : IResultsWindow
        {
            public int Selections;
            public ConnectionProperties GetConnectionProperties() => null;

            public IEnumerable<ResultsGridSelection> GetSelections()
            {
                if (Selections < 0)
                    throw new InvalidOperationException("the grid is gone");
                var schema = new DataTable();
                foreach (var name in new[] { "BaseColumnName", "DataTypeName" })
                    schema.Columns.Add(name, typeof(string));
                foreach (var name in new[] { "ColumnSize", "NumericPrecision", "NumericScale" })
                    schema.Columns.Add(name, typeof(int));
                schema.Rows.Add("Id", "int", 4, 10, 0);
                for (var i = 0; i < Selections; i++)
                    yield return new ResultsGridSelection(1, 1, 1, 2, new[] { 0 }, schema, (column, row) => new ResultsGridCell(column, row) { CellData = row });
            }
        }

        /// <summary>
        /// "Open in Excel" as the add-in offers it: only for exactly one selection, and not when
        /// the grid can't be read. The export itself is ResultsGridCommandsTests'; its progress dialog is WPF.
        /// </summary>
        [Fact]
        public void OpenInExcelIsOfferedForExactlyOneSelection()
        {
            var grid = new Grid { Selections = 1 };
            var command = new OpenInExcelMenuCommand(new Licensed(), null, grid, new CapabilityUsagePersister());
            Assert.True(command.Visible && command.Enabled);

            grid.Selections = 2;
            Assert.False(command.Enabled);
            grid.Selections = 0;
            Assert.False(command.Enabled);
            grid.Selections = -1;
            Assert.False(command.Visible);
        }
    }
}
