using System;
using System.Collections.Generic;
using ZalriLio.SQLSourceControl.Engine.Interfaces.Comparison.ThreeDatabase;

namespace ZalriLio.SQLSourceControl.CommonUI.Controls.DifferencesGrid
{
    /// <summary>
    /// The differences highlighted in a changes grid, which the difference pane below then shows.
    /// </summary>
    internal sealed class HighlightedDifferenceChangedEventArgs : EventArgs
    {
        public HighlightedDifferenceChangedEventArgs(IList<IDifference> selectedDifferences)
        {
            SelectedDifferences = selectedDifferences;
        }

        public IList<IDifference> SelectedDifferences { get; }
    }
}
