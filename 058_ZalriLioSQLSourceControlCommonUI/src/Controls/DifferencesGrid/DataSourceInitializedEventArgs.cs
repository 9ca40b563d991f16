using System;
using System.Collections.Generic;
using ZalriLio.SQLSourceControl.Engine.Interfaces.Comparison.ThreeDatabase;

namespace ZalriLio.SQLSourceControl.CommonUI.Controls.DifferencesGrid
{
    /// <summary>
    /// All the differences a changes grid was just filled with (an empty list when there are none).
    /// </summary>
    internal sealed class DataSourceInitializedEventArgs : EventArgs
    {
        public DataSourceInitializedEventArgs(IList<IDifference> changes)
        {
            Changes = changes;
        }

        public IList<IDifference> Changes { get; }
    }
}
