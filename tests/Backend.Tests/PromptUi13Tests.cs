using System.IO;
using Xunit;
using ZalriLio.SQLPrompt.CommonUI.CodeAnalysis;
using ZalriLio.SqlPrompt.Analysis.Engine.Issues;
using ZalriLio.SqlPrompt.Core.Licensing;
using ZalriLio.SqlPrompt.Metadata.Editor;

namespace Backend.Tests
{
    /// <summary>
    /// Issue 19, job 3 (code analysis, issues exported as CSV). The engine that finds the issues
    /// (ScriptAnalyser, RuleCodeAnalysisService, FileAutoFixer) is in no file, so the export is
    /// fed issues made here. The licence refuses, as the stand-ins do.
    /// </summary>
    public class PromptUi13Tests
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
    }
}
