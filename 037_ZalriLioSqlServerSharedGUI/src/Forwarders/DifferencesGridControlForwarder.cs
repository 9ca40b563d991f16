/*
 * Stands in for a differences grid control that can be attached later through a settable property,
 * forwarding each member to it once it is set. Until then, actions are silently skipped and
 * queries fall back to fixed values: grouping style 2, a filter result of 0, empty sequences, an
 * empty find phrase and no selected difference.
 */
using System.Collections.Generic;
using System.Linq;
using ZalriLio.Compare.CommonUI.Shared.Model;
using ZalriLio.SqlServer.SharedGUI.Controls.DifferencesGrid;
using ZalriLio.SqlServer.SharedGUI.Model;

namespace ZalriLio.SqlServer.SharedGUI.Forwarders
{
    internal class DifferencesGridControlForwarder : IDifferencesGridControl
    {
        /// <summary>
        /// Target of all forwarding; it may be null and may be replaced at any time, after which
        /// calls go to the new grid.
        /// </summary>
        public IDifferencesGridControl DifferencesGridControl { get; set; }

        #region IDifferencesGridControl members

        public void Populate(IEnumerable<IDifferenceRow> differenceList)
        {
            if (DifferencesGridControl != null)
                DifferencesGridControl.Populate(differenceList);
        }

        public void SelectAllNone(bool include)
        {
            if (DifferencesGridControl != null)
                DifferencesGridControl.SelectAllNone(include);
        }

        public int GroupingStyle
        {
            get
            {
                if (DifferencesGridControl != null)
                    return DifferencesGridControl.GroupingStyle;
                // Fallback reported while no grid is attached; a value set with no grid attached
                // is discarded, so it is not applied to a grid attached later.
                return 2;
            }
            set
            {
                if (DifferencesGridControl != null)
                    DifferencesGridControl.GroupingStyle = value;
            }
        }

        public int ApplyFilter(IDifferenceFilter differenceFilter)
        {
            if (DifferencesGridControl != null)
                return DifferencesGridControl.ApplyFilter(differenceFilter);
            // With no grid attached no filter is applied and 0 is returned.
            return 0;
        }

        public void AddSelection(IDifferenceRow diff)
        {
            if (DifferencesGridControl != null)
                DifferencesGridControl.AddSelection(diff);
        }

        public IEnumerable<IDifferenceRow> GetIncludedDifferences()
        {
            if (DifferencesGridControl != null)
                return DifferencesGridControl.GetIncludedDifferences();
            // Empty rather than null, so callers can enumerate the result without a null check.
            return Enumerable.Empty<IDifferenceRow>();
        }

        public IEnumerable<IDifferenceRow> GetSelectedDifferences()
        {
            if (DifferencesGridControl != null)
                return DifferencesGridControl.GetSelectedDifferences();
            // Same fallback as the included differences: an empty sequence, never null.
            return Enumerable.Empty<IDifferenceRow>();
        }

        public void ClearSelection()
        {
            if (DifferencesGridControl != null)
                DifferencesGridControl.ClearSelection();
        }

        public string FindPhrase
        {
            get
            {
                if (DifferencesGridControl != null)
                    return DifferencesGridControl.FindPhrase;
                return string.Empty;
            }
        }

        public void ClearFind()
        {
            if (DifferencesGridControl != null)
                DifferencesGridControl.ClearFind();
        }

        public void Find(string findPhrase)
        {
            if (DifferencesGridControl != null)
                DifferencesGridControl.Find(findPhrase);
        }

        /// <summary>
        /// False when no grid is attached, otherwise the grid's own answer.
        /// </summary>
        public bool IsDifferenceSelected => DifferencesGridControl != null && DifferencesGridControl.IsDifferenceSelected;

        #endregion
    }
}
