/*
 * A GridView whose constructors both subscribe to its own InvalidRowException event, and the
 * handler sets ExceptionMode.Ignore. Any invalid-row failure in this view then gets Ignore
 * handling in place of the view's default error handling.
 */
using DevExpress.XtraGrid.Views.Grid;
using DevExpress.XtraGrid.Views.Base;
using DevExpress.XtraEditors.Controls;
using DevExpress.XtraEditors.Repository;

namespace ZalriLio.SQLToolsUI.ApplicationHandling
{
    /// <summary>
    /// Summary description for SafeGridView.
    /// </summary>
    public class SafeGridView : DevExpress.XtraGrid.Views.Grid.GridView
    {
        public SafeGridView() : base() {this.Setup();}
        public SafeGridView(DevExpress.XtraGrid.GridControl gc) : base(gc) { this.Setup(); }

        private void Setup()
        {
            this.InvalidRowException += new InvalidRowExceptionEventHandler(
                SafeGridView_InvalidRowException);
        }

        private static void SafeGridView_InvalidRowException(object sender,
            InvalidRowExceptionEventArgs e)
        {
            e.ExceptionMode = ExceptionMode.Ignore;
        }
    }
}
