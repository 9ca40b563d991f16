/*
 * Declares a GridView subclass that adds nothing beyond its base.
 */
using System.Windows.Forms;

namespace App.Controls {
internal class SelectionGridView : DevExpress.XtraGrid.Views.Grid.GridView {
    public SelectionGridView() {}
}
}
