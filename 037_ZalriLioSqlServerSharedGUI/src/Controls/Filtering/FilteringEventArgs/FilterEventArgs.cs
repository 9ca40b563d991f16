/*
 * Event data carrying only a filter name, fixed when the arguments are constructed.
 */
using System;

namespace ZalriLio.SqlServer.SharedGUI.Controls.Filtering.FilteringEventArgs
{
    public class FilterEventArgs : EventArgs
    {
        public FilterEventArgs(string filterName)
        {
            FilterName = filterName;
        }

        public string FilterName { get; }
    }
}
