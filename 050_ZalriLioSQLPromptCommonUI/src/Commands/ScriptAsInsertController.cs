/*
 * Turns the rows selected in a results grid into an INSERT script. CurrentSelectionIsValid decides
 * whether the grid selection can be scripted. Execute records usage, writes the script to a
 * temporary file, and then either opens it in a new query window or, when the file is too large,
 * offers to save it. Connection properties come from a delegate that is called only when the
 * window is opened, so the new window uses whatever connection is reported at that moment.
 */
using System;
using System.IO;
using System.Linq;
using ZalriLio.SQLPrompt.CommonUI.Editor;
using ZalriLio.SQLPrompt.CommonUI.Editor.ResultsGrid;
using ZalriLio.SQLPrompt.UsageReporting.UsageData;
using ZalriLio.SQLPrompt.UsageReporting.UsageData.Capabilities;
using ZalriLio.SqlPrompt.Logging;
using ZalriLio.SqlPrompt.Shell.Api;
using ZalriLio.SqlPrompt.Metadata.Engine;

namespace ZalriLio.SQLPrompt.CommonUI.Commands
{
    public class ScriptAsInsertController
    {
        private readonly IQueryWindowFactory _queryWindowFactory;
        private readonly IResultsWindow _resultsWindow;
        private readonly ScriptAsInsert _scriptAsInsert;
        private readonly Func<ConnectionProperties> _getConnectionProperties;

        /// <summary>
        /// The logger and usage reporter are static, so every controller instance shares them.
        /// </summary>
        private static readonly ILog _logger = LogService.GetLogger();
        private static readonly IUsageReporter _usageReporter = UsageReportingService.GetUsageReporter(true);
        private readonly ICapabilityUsagePersister _capabilityUsagePersister;

        public ScriptAsInsertController(IQueryWindowFactory queryWindowFactory, IResultsWindow resultsWindow, Func<ConnectionProperties> getConnectionProperties, ICapabilityUsagePersister capabilityUsagePersister)
        {
            _queryWindowFactory = queryWindowFactory;
            _resultsWindow = resultsWindow;
            _getConnectionProperties = getConnectionProperties;
            _capabilityUsagePersister = capabilityUsagePersister;
            _scriptAsInsert = new ScriptAsInsert();
        }

        public bool CurrentSelectionIsValid()
        {
            try
            {
                // The selections are materialised once, so Any and HasValidSelection see the same
                // snapshot.
                var gridSelection = _resultsWindow.GetSelections().ToArray();
                return gridSelection.Any() && (_scriptAsInsert.HasValidSelection(gridSelection));
            }
            catch (Exception e)
            {
                _logger.Debug(e, "Unable to get current selection.");
                return false;
            }
        }

        public void Execute()
        {
            _usageReporter.ReportProductUsage(ProductUsageEventType.ResultsGridAction);
            _usageReporter.ReportFeatureUsage("resultcommands.scriptasinsert.invoked");
            _capabilityUsagePersister.RecordUsage(Capability.ResultsGrid);
            // The using declaration disposes the temporary file at the end of the method, after
            // the inner stream block has closed.
            using var tempFile = new ScriptedSqlTempFile();

            using (var stream = new FileStream(tempFile.FileInfo.FullName, FileMode.Create))
            {
                try
                {
                    _scriptAsInsert.ScriptResults(_resultsWindow.GetSelections().ToList(), stream);
                    // The size check runs after scripting has written to the stream; a file that
                    // is too large is offered for saving instead of being read back as text.
                    if (tempFile.IsFileTooBigForSsms)
                    {
                        ResultsGridActionDialogs.ShowOptionalSaveDialog(tempFile.FileInfo);
                    }
                    else
                    {
                        var connectionProperties = _getConnectionProperties();
                        _queryWindowFactory.OpenNewQueryWindow(File.ReadAllText(tempFile.FileInfo.FullName),
                            "SQL Prompt - Insert results",
                            connectionProperties);
                    }
                }
                catch (IOException e)
                {
                    ResultsGridActionDialogs.ShowIoErrorDialog(e);
                }
            }
        }
    }
}
