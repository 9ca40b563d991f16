/*
 * Sends usage metrics, asks the user where to save a CSV file, and then hands the issues to
 * CsvIssuesWriter to write them. The metric is sent before the dialog opens, so cancelled exports
 * are counted too.
 */
using System.Collections.Generic;
using System.IO;
using System.Windows.Forms;
using ZalriLio.SqlPrompt.Analysis.Engine.Issues;
using ZalriLio.SqlPrompt.Core.Licensing;
using ZalriLio.SQLPrompt.UsageReporting.UsageData;

namespace ZalriLio.SQLPrompt.CommonUI.CodeAnalysis
{
    internal sealed class CsvExporter
    {
        private readonly ILicence _licence;

        public CsvExporter(ILicence licence)
        {
            _licence = licence;
        }

        public void Export(IEnumerable<IAnalysisIssue> issues, bool includePath)
        {
            SendExportMetric();

            using var dialog = new SaveFileDialog
            {
                Filter = "CSV|*.csv",
                Title = "Export Issues to CSV"
            };
            // If the user cancels or closes the dialog, nothing is written and no file is created.
            if (dialog.ShowDialog() != DialogResult.OK) return;
            // The `using` closes the writer and the stream from OpenFile when Export returns,
            // after WriteIssues has finished.
            using var writer = new StreamWriter(dialog.OpenFile());
            var csvIssuesWriter = new CsvIssuesWriter(writer, _licence);
            csvIssuesWriter.WriteIssues(issues, includePath);
        }

        private static void SendExportMetric()
        {
            var reporter = UsageReportingService.GetUsageReporter(true);
            reporter.ReportFeatureUsage("codeanalysis.listofissues.exportopen");
            reporter.ReportProductUsage(ProductUsageEventType.CodeAnalysisAction);
        }
    }
}
