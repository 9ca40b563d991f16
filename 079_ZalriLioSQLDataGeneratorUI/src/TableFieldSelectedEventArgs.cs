using System;
using ZalriLio.SQLDataGenerator.Engine.Project;

namespace ZalriLio.SQLDataGenerator.UI
{
    /// <summary>
    /// The table and field (null for the table itself) selected in one of the main window's views.
    /// </summary>
    public class TableFieldSelectedEventArgs : EventArgs
    {
        public TableFieldSelectedEventArgs(SDGTable table, SDGField field)
        {
            SDGTable = table;
            SDGField = field;
        }

        public SDGTable SDGTable { get; }

        public SDGField SDGField { get; }
    }
}
