/*
 * Holds the result of a detailed-differences request in one of two forms. The private constructor
 * means instances come only from the two factories. A placeholder carries a message box view
 * model, null summary items, zero differences and direction None. A summary result carries items,
 * a total and a direction but a null message, so callers can tell the forms apart by which
 * property is null.
 */
using System.Collections.Generic;
using ZalriLio.Compare.CommonUI.Shared.Model;
using ZalriLio.SqlServer.SharedGUI.Controls.ObjectDifferences.Schema;
using ZalriLio.SqlServer.SharedGUI.Dialogs.Error.ViewModel;

namespace ZalriLio.SqlServer.SharedGUI.Model.Schema
{
    public class DetailedDiffsResult
    {
        private DetailedDiffsResult(MessageBoxViewModel placeholderMessage, IEnumerable<TopLevelSummaryItem> summaryItems, int totalDifferences, SynchronizationDirection direction)
        {
            PlaceholderMessage = placeholderMessage;
            SummaryItems = summaryItems;
            TotalDifferences = totalDifferences;
            Direction = direction;
        }

        public MessageBoxViewModel PlaceholderMessage { get; }
        public IEnumerable<TopLevelSummaryItem> SummaryItems { get; }
        public int TotalDifferences { get; }
        public SynchronizationDirection Direction { get; }
        /// <summary>
        /// SummaryItems is null here, not empty, so consumers must check PlaceholderMessage or
        /// SummaryItems for null before enumerating.
        /// </summary>
        public static DetailedDiffsResult Placeholder(MessageBoxViewModel messageBoxViewModel)
        {
            return new DetailedDiffsResult(messageBoxViewModel, null, 0, SynchronizationDirection.None);
        }

        /// <summary>
        /// totalDifferences is stored as given and is not checked against the number of summary
        /// items.
        /// </summary>
        public static DetailedDiffsResult ForSummaryItems(IEnumerable<TopLevelSummaryItem> summaryDiff, int totalDifferences,
            SynchronizationDirection direction)
        {
            return new DetailedDiffsResult(null, summaryDiff, totalDifferences, direction);
        }
    }
}
