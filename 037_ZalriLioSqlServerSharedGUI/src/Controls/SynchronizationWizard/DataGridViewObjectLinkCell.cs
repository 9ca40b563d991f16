using System.ComponentModel;
using System.Windows.Forms;
using ZalriLio.Compare.CommonUI.Shared.Model;
using ZalriLio.SqlServer.SharedGUI.Utils;

namespace ZalriLio.SqlServer.SharedGUI.Controls.SynchronizationWizard
{
    /// <summary>
    /// Link cell whose Value is an IDifferenceRow, shown as the object's fully qualified name.
    /// </summary>
    internal sealed class DataGridViewObjectLinkCell : DataGridViewLinkCell
    {
        public DataGridViewObjectLinkCell()
        {
            TrackVisitedState = false;
        }

        protected override object GetFormattedValue(object value, int rowIndex, ref DataGridViewCellStyle cellStyle,
            TypeConverter valueTypeConverter, TypeConverter formattedValueTypeConverter, DataGridViewDataErrorContexts context)
        {
            var row = value as IDifferenceRow;
            return row == null ? string.Empty : DifferenceUtils.GetFullyQualifiedName(row);
        }
    }
}
