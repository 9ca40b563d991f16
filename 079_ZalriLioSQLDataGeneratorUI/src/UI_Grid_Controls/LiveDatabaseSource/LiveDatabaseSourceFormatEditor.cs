using System;
using System.ComponentModel;
using System.Drawing.Design;
using System.Windows.Forms;
using ZalriLio.SQLDataGenerator.UI.Forms.Connection;

namespace ZalriLio.SQLDataGenerator.UI.UI_Grid_Controls.LiveDatabaseSource
{
    /// <summary>
    /// Edits a generator's database-connection property in the property grid: the connection dialog,
    /// started from the current value; OK gives the dialog's connection, Cancel keeps the value.
    /// </summary>
    public class LiveDatabaseSourceFormatEditor : UITypeEditor
    {
        public override UITypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context)
        {
            return UITypeEditorEditStyle.Modal;
        }

        public override object EditValue(ITypeDescriptorContext context, IServiceProvider provider, object value)
        {
            using (var dialog = new ConnectionDialog())
            {
                var source = value as global::ZalriLio.DalbeBex.Engine.LiveDatabaseSource;
                if (source != null)
                {
                    dialog.Initialize(source);
                }
                return dialog.ShowDialog() == DialogResult.OK ? dialog.LiveDatabaseSource : value;
            }
        }
    }
}
