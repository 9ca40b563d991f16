/*
 * Turns analysis issues into CSV rows with CsvHelper. The row shape, with or without a Path
 * column, depends on a licence check and the caller's flag. Issues are then sorted, and a header
 * row and one record per issue are written to the supplied TextWriter.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using ZalriLio.SqlPrompt.Analysis.Engine.Issues;
using ZalriLio.SqlPrompt.Core.Licensing;
using CsvHelper;

namespace ZalriLio.SQLPrompt.CommonUI.CodeAnalysis
{
    internal sealed class CsvIssuesWriter
    {
        private readonly ILicence _licence;
        private readonly CsvWriter _csv;

        public CsvIssuesWriter(TextWriter writer, ILicence licence)
        {
            // Values are written using the user's current culture rather than the invariant
            // culture.
            _csv = new CsvWriter(writer, System.Globalization.CultureInfo.CurrentCulture);
            _licence = licence;
        }

        public void WriteIssues(IEnumerable<IAnalysisIssue> issues, bool includePath)
        {
            // Both conditions must hold to include the Path column, so an unlicensed user gets
            // path-free rows even when includePath is true.
            if (_licence.IsFeatureEnabled(LicenseFeature.CodeAnalysis) && includePath)
            {
                WriteIssues(issues, issue => new IssueExportRowWithPath
                {
                    Code = issue.Code.ToString(),
                    Issue = issue.Title,
                    Path = issue.Path,
                    Line = issue.Line
                });
            }
            else
            {
                WriteIssues(issues, issue => new IssueExportRow
                {
                    Code = issue.Code.ToString(),
                    Issue = issue.Title,
                    Line = issue.Line
                });
            }
        }

        private void WriteIssues<T>(IEnumerable<IAnalysisIssue> issues, Func<IAnalysisIssue, T> rowFactory)
        {
            // Issues are sorted by Path, then Code, then Line, even when the Path column is left
            // out. Select is lazy, so rows are created only as WriteRecords enumerates them.
            var rows = issues
                .OrderBy(i => i.Path)
                .ThenBy(i => i.Code)
                .ThenBy(i => i.Line)
                .Select(rowFactory);
            // The header comes from T's properties. NextRecord ends the header line so the first
            // record starts on its own row.
            _csv.WriteHeader<T>();
            _csv.NextRecord();
            _csv.WriteRecords(rows);
        }

        private sealed class IssueExportRow
        {
            public string Code { get; set; }
            public string Issue { get; set; }
            public int Line { get; set; }
        }

        private sealed class IssueExportRowWithPath
        {
            public string Path { get; set; }
            public string Code { get; set; }
            public string Issue { get; set; }
            public int Line { get; set; }
        }
    }
}
