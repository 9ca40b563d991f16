using System;
using System.Collections.Generic;
using ZalriLio.SQLSourceControl.Engine.Interfaces.Comparison.ThreeDatabase;

namespace ZalriLio.SQLSourceControl.CommonUI.Controls.DifferencesGrid
{
    /// <summary>
    /// The differences ticked in a changes grid after the selection changed.
    /// </summary>
    internal sealed class SelectedDifferenceChangedEventArgs : EventArgs
    {
        public SelectedDifferenceChangedEventArgs(IList<IDifference> selectedChanges)
        {
            SelectedChanges = selectedChanges;
        }

        public IList<IDifference> SelectedChanges { get; }
    }
}
