/*
 * Describes one grid column: its name, desired width, font and sort type, plus defaults for
 * alignment (Near), fixing (on) and background (window color) that subclasses may override.
 * HeaderType tells CellAdapter which kind of cell to build.
 */
using System.Drawing;
using DevExpress.Utils;
using ZalriLio.Compare.CommonUI.Shared.Model.Data;

namespace ZalriLio.SqlServer.SharedGUI.Controls.ObjectDifferences.Data.Rendering
{
    public abstract class ColumnData
    {
        internal readonly string Name;
        internal SortType SortType;

        internal ColumnData(string name, int desiredWidth)
        {
            Name = name;
            DesiredWidth = desiredWidth;
        }

        /// <summary>
        /// Each subclass derives the bound property name from its own data.
        /// </summary>
        internal abstract string RowAdapterPropertyName { get; }
        internal abstract HeaderType HeaderType { get; }

        internal int DesiredWidth { get; set; }

        internal Font Font { get; set; }

        internal virtual HorzAlignment HorzAlignment => HorzAlignment.Near;

        internal virtual bool FixColumn => true;

        internal virtual Color BackColor => SystemColors.Window;
    }
}
