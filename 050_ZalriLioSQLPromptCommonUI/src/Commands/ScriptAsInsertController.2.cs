/*
 * Scripts the cells selected in a results grid as INSERT statements. The command side asks whether
 * the selection can be scripted. Execute reports usage, writes the script into a temporary file,
 * and then either offers to save a file that is too large for SSMS or opens the text in a new
 * query window on the results window's connection. I/O failures are turned into an error dialog
 * instead of being thrown.
 */
using log4net;
using ZalriLio.SQLPrompt.CommonUI.Editor;
using ZalriLio.SQLPrompt.CommonUI.Editor.ResultsGrid;
using ZalriLio.SqlPrompt.Core.Logging;
using ZalriLio.SqlPrompt.Metadata.Engine;
using ZalriLio.SQLPrompt.UsageReporting.UsageData;
using ZalriLio.SQLPrompt.UsageReporting.UsageData.FeatureUsage;
using ZalriLio.SQLPrompt.UsageReporting.UsageData.ProductUsage;
using ZalriLio.SQLPrompt.UsageReporting.UsageData.Reporting;
using System;
using System.IO;
using System.Linq;

namespace ZalriLio.SQLPrompt.CommonUI.Commands
{
    public class ScriptAsInsertController
    {
        private static readonly ILog s_Logger = LogService.GetLogger(typeof(ScriptAsInsertController));
        private static readonly IUsageReporter s_UsageReporter = UsageReportingService.GetUsageReporter();
        
        private readonly ScriptAsInsert _scriptAsInsert;
        private readonly IQueryWindowFactory _queryWindowFactory;
        private readonly IResultsWindow _resultsWindow;
        /// <summary>
        /// Held per instance, so each controller opens new query windows against the connection
        /// of its own results window.
        /// </summary>
        private readonly Func<ConnectionProperties> s_GetConnectionProperties;

        public ScriptAsInsertController(IQueryWindowFactory queryWindowFactory, IResultsWindow resultsWindow, Func<ConnectionProperties> getConnectionProperties)
        {
            _queryWindowFactory = queryWindowFactory;
            _resultsWindow = resultsWindow;
            s_GetConnectionProperties = getConnectionProperties;
            _scriptAsInsert = new ScriptAsInsert();
        }

        public bool CurrentSelectionIsValid()
        {
            try
            {
                // The selection is read once into an array, so the emptiness check and the
                // validity check see the same snapshot.
                var selection = _resultsWindow.GetSelections().ToArray();

                // An empty selection returns false without asking the scripter.
                return selection.Any() && _scriptAsInsert.HasValidSelection(selection);
            }
            catch (Exception e)
            {
                // Any failure while reading the selection only disables the command, and it is
                // logged at debug level.
                s_Logger.Debug($"Unable to get current selection.", e);

                return false;
            }
        }

        public void Execute()
        {
            // Both usage events are sent before any work, so failed or oversized runs are still
            // counted.
            s_UsageReporter.ReportProductUsage(ProductUsageEventType.ResultsGridAction);
            s_UsageReporter.ReportFeatureUsage(FeatureUsageEventTypeFactory.ResultCommandsScriptAsInsertInvoked());

            // With nested usings, the stream is disposed before the temp-file wrapper.
            using (var tempFile = new ScriptedSqlTempFile())
            using (var file = new FileStream(tempFile.FileInfo.FullName, FileMode.Create))
            {
                try
                {
                    var selections = _resultsWindow.GetSelections().ToList();
                    _scriptAsInsert.ScriptResults(selections, file);

                    // A file that is too large never reaches a query window; the user may only
                    // save a copy through the dialog.
                    if (tempFile.IsFileTooBigForSsms)
                    {
                        ResultsGridActionDialogs.ShowOptionalSaveDialog(tempFile.FileInfo);

                        return;
                    }

                    // The delegate is called at this point, not at construction, so the connection
                    // is whatever the results window reports now.
                    var connectionProperties = s_GetConnectionProperties();
                    _queryWindowFactory.OpenNewQueryWindow(File.ReadAllText(tempFile.FileInfo.FullName), "SQL Prompt - Insert results", connectionProperties);
                }
                catch (IOException ioException)
                {
                    // Only IOException is caught here; other exceptions from scripting or opening
                    // the window go to the caller.
                    ResultsGridActionDialogs.ShowIoErrorDialog(ioException);
                }
            }
        }
    }
}
