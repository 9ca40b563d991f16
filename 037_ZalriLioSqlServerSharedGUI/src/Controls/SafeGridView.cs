using System.Diagnostics.CodeAnalysis;
using DevExpress.XtraGrid;
using DevExpress.XtraGrid.Views.Base;
using DevExpress.XtraGrid.Views.Grid;

namespace ZalriLio.SqlServer.SharedGUI.Controls
{
    /// <summary>
    /// A GridView that allows grids to have rows with empty cells without throwing up
    /// any errors.
    /// </summary>
    public class SafeGridView : GridView
    {
        /// <summary>
        /// Both constructors attach the hook, so a view created with or without a GridControl
        /// behaves the same.
        /// </summary>
        [SuppressMessage("Microsoft.Performance", "CA1813:AvoidUnsealedAttributes")]
        [SuppressMessage("Microsoft.Usage", "CA2214:DoNotCallOverridableMethodsInConstructors")]
        public SafeGridView()
        {
            AddInvalidRowHook();
        }

        [SuppressMessage("Microsoft.Performance", "CA1813:AvoidUnsealedAttributes")]
        [SuppressMessage("Microsoft.Usage", "CA2214:DoNotCallOverridableMethodsInConstructors")]
        public SafeGridView(GridControl gc) : base(gc)
        {
            AddInvalidRowHook();
        }

        /// <summary>
        /// Every invalid-row exception, not only one from an empty row, is ignored. No validation
        /// error is shown.
        /// </summary>
        private static void SafeGridView_InvalidRowException(object sender,
                                                             InvalidRowExceptionEventArgs e)
        {
            // Set to the 'Ignore' mode to resolve this exception (empty rows).
            e.ExceptionMode = DevExpress.XtraEditors.Controls.ExceptionMode.Ignore;
        }

        private void AddInvalidRowHook()
        {
            InvalidRowException += SafeGridView_InvalidRowException;
        }
    }
}
