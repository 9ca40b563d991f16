using DevExpress.XtraEditors.Controls;
using DevExpress.XtraGrid.Views.Base;
using DevExpress.XtraGrid.Views.Grid;

namespace ZalriLio.SQLSourceControl.CommonUI.Controls.FromSQLToolsUI
{
    /// <summary>
    /// A DevExpress GridView that ignores invalid row exceptions.
    /// </summary>
    internal class SafeGridView : GridView
    {
        /// <summary>
        /// The hook is attached at construction, so every instance ignores invalid row errors.
        /// </summary>
        internal SafeGridView()
        {
            AddInvalidRowHook();
        }

        private void AddInvalidRowHook()
        {
            // Suppress "invalid row handle" errors.
            InvalidRowException +=
                SafeGridView_InvalidRowException;
        }

        private static void SafeGridView_InvalidRowException(object sender,
                                                             InvalidRowExceptionEventArgs e)
        {
            // Ignore it.
            e.ExceptionMode = ExceptionMode.Ignore;
        }
    }
}
