using System;
using System.Collections.Generic;
using System.IO;
using Xunit;
using ZalriLio.SQLPrompt.CommonUI.CodeAnalysis;
using ZalriLio.SQLPrompt.CommonUI.Commands.Menu;
using ZalriLio.SQLPrompt.UsageReporting.UsageData;
using ZalriLio.SqlPrompt.Analysis.Engine.Issues;
using ZalriLio.SqlPrompt.Core.Licensing;
using ZalriLio.SqlPrompt.Metadata.Commands;
using ZalriLio.SqlPrompt.Metadata.Editor;
using ZalriLio.SqlPrompt.Metadata.Options;
using ZalriLio.SqlPrompt.Options.UI;

namespace Backend.Tests.SqlPrompt
{
    /// <summary>
    /// The editor add-in's UI: the Enable Suggestions menu command over the UI options,
    /// and the code-analysis issue list's CSV export.
    /// </summary>
    [Collection("v1 options")]
    public class PromptOptionsTests
    {
        private sealed class Licence : ILicensingStatus, ILicence
        {
            public event Action LicenseChanged { add { } remove { } }
            public bool IsEnabled { get; set; } = true;
            public bool IsActivated => IsEnabled;
            public Edition Edition => default(Edition);
            public bool Enabled => IsEnabled;
            public bool IsFeatureEnabled(LicenseFeature feature) => IsEnabled;
        }

        private sealed class Saver : IUIOptionsSaver
        {
            public readonly List<bool> Saved = new List<bool>();
            public void Save(UIOptions options) => Saved.Add(options.SuggestionsEnabled);
        }

        private sealed class Issue : IAnalysisIssue
        {
            public string Code { get; set; }
            public string Title { get; set; }
            public string Path { get; set; }
            public int Line { get; set; }
            public Selection Area => null;
            public string Context => "";
        }

        [Fact]
        public void ToggleSuggestionsFlipsAndSavesTheOptionAndTicksOnlyWhenLicensed()
        {
            var options = OptionsBase.CreateInstance<UIOptions>();
            var licence = new Licence();
            var saver = new Saver();
            var command = new TogglePromptEnabledCommand("SQLPrompt.ToggleSuggestions", licence, options, saver, UsageReportingService.GetUsageReporter());
            Assert.True(options.SuggestionsEnabled);
            Assert.True(command.Status.HasFlag(CommandStatus.Checked));

            command.Execute();
            Assert.False(options.SuggestionsEnabled);
            Assert.Equal(new[] { false }, saver.Saved);
            Assert.False(command.Status.HasFlag(CommandStatus.Checked));

            command.Execute();
            licence.IsEnabled = false;
            Assert.True(options.SuggestionsEnabled);
            Assert.False(command.Status.HasFlag(CommandStatus.Checked));
        }

        [Fact]
        public void CsvExportSortsByPathCodeAndLineAndWritesThePathOnlyWhenLicensed()
        {
            var issues = new[]
            {
                new Issue { Path = "b.sql", Code = "BP002", Title = "INSERT without column list", Line = 3 },
                new Issue { Path = "a.sql", Code = "ST001", Title = "Old-style join", Line = 9 },
                new Issue { Path = "a.sql", Code = "BP002", Title = "INSERT without column list", Line = 7 },
            };
            var licence = new Licence();

            var withPath = new StringWriter();
            new CsvIssuesWriter(withPath, licence).WriteIssues(issues, true);
            Assert.Equal(new[] { "Path,Code,Issue,Line", "a.sql,BP002,INSERT without column list,7", "a.sql,ST001,Old-style join,9", "b.sql,BP002,INSERT without column list,3", "" },
                withPath.ToString().Split(new[] { "\r\n" }, StringSplitOptions.None));

            licence.IsEnabled = false;
            var withoutPath = new StringWriter();
            new CsvIssuesWriter(withoutPath, licence).WriteIssues(issues, true);
            Assert.StartsWith("Code,Issue,Line\r\nBP002,INSERT without column list,7\r\n", withoutPath.ToString());
        }
    }
}
