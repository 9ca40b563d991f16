using System;
using System.IO;
using System.Linq;
using System.Text;
using ZalriLio.SQLPrompt.CommonUI.Editor.ResultsGrid;
using ZalriLio.SQLPrompt.UsageReporting.UsageData;
using ZalriLio.SQLPrompt.UsageReporting.UsageData.Capabilities;
using ZalriLio.SqlPrompt.Logging;
using ZalriLio.SqlPrompt.Metadata.Utils;

namespace ZalriLio.SQLPrompt.CommonUI.Commands
{
    /// <summary>
    /// Copies the selected results-grid column to the clipboard as an IN clause, built by
    /// <see cref="CopyAsInClause"/>; the selection rules are its HasValidSelection.
    /// </summary>
    public class CopyAsInClauseController
    {
        private readonly IResultsWindow _resultsWindow;
        private readonly ICapabilityUsagePersister _capabilityUsagePersister;
        private readonly CopyAsInClause _copyAsInClause = new CopyAsInClause();

        private static readonly ILog _logger = LogService.GetLogger();
        private static readonly IUsageReporter _usageReporter = UsageReportingService.GetUsageReporter(true);

        /// <summary>
        /// The package command passes no capability persister; then no capability usage is recorded.
        /// </summary>
        public CopyAsInClauseController(IResultsWindow resultsWindow, ICapabilityUsagePersister capabilityUsagePersister = null)
        {
            _resultsWindow = resultsWindow;
            _capabilityUsagePersister = capabilityUsagePersister;
        }

        /// <summary>
        /// As ScriptAsInsertController: an empty selection, or one that can't be read, is invalid.
        /// </summary>
        public bool CurrentSelectionIsValid()
        {
            try
            {
                var gridSelection = _resultsWindow.GetSelections().ToArray();
                return gridSelection.Any() && _copyAsInClause.HasValidSelection(gridSelection);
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
            _capabilityUsagePersister?.RecordUsage(Capability.ResultsGrid);
            var stream = new MemoryStream();
            // ScriptResults closes the stream; ToArray still reads a closed MemoryStream.
            _copyAsInClause.ScriptResults(_resultsWindow.GetSelections().ToList(), stream);
            ClipboardWrapper.SafeSetDataObject(Encoding.UTF8.GetString(stream.ToArray()), true);
        }
    }
}
