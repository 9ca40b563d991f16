using System.Collections.Generic;
using ZalriLio.Compare.CommonUI.Interfaces;
using ZalriLio.Compare.CommonUI.Shared.Model;

namespace ZalriLio.SqlServer.SharedGUI.Services
{
    /// <summary>
    /// Controls which differences the grid shows, which one is current, how rows are grouped and
    /// which are included.
    /// </summary>
    public interface IDifferencesService
    {
        /// <summary>
        /// Gets a value indicating whether any of the differences are currently selected.
        /// </summary>
        bool IsDifferenceSelected { get; }
        /// <summary>
        /// Whether the difference detail is currently shown.
        /// </summary>
        bool DifferenceVisible { get; }

        IDifferenceRow CurrentDifference { get; }
        /// <summary>
        /// Text of the current find, if any.
        /// </summary>
        string FindPhrase { get; }

        /// <summary>
        /// Applies the filter.
        /// </summary>
        /// <returns>Returns the number of remaining visible differences</returns>
        int ApplyFilter(Model.IDifferenceFilter differenceFilter);
        void GroupBy(GroupingStyle groupingStyle);

        void ClearFind();

        void Find(string findPhrase);

        void HideDifferences();

        /// <summary>
        /// ShowDifferences and UpdateDifferences both take the full list of rows to work on.
        /// </summary>
        void ShowDifferences(IEnumerable<IDifferenceRow> differenceList);

        void UpdateDifferences(IEnumerable<IDifferenceRow> differenceList);

        void HideDifference();

        void ShowMultipleDifferences();
        /// <summary>
        /// Shows the detail for one given row. ShowMultipleDifferences takes no row.
        /// </summary>
        void ShowSingleDifference(IDifferenceRow differenceRow);
        
        /// <summary>
        /// IncludeAll and ExcludeAll act on every difference, not just the selection.
        /// </summary>
        void IncludeAll();

        void ExcludeAll();
    }
}
