using System;
using ZalriLio.SQLDataGenerator.Engine.DataGeneration;
using ZalriLio.SQLDataGenerator.Engine.Project;

namespace ZalriLio.SQLDataGenerator.UI
{
    /// <summary>
    /// A table's preview was generated: the table and its preview rows.
    /// </summary>
    public class PreviewDataEventArgs : EventArgs
    {
        public PreviewDataEventArgs(SDGTable table, PreviewTable previewTable)
        {
            SDGTable = table;
            PreviewTable = previewTable;
        }

        public SDGTable SDGTable { get; }

        public PreviewTable PreviewTable { get; }
    }
}
