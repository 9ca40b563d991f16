/*
 * Declares a panel that exposes its DevExpress grid view to callers.
 */
namespace ZalriLio.Profiler.UI {
    public interface IGridPanelControl : IPanelControl {
        DevExpress.XtraGrid.Views.Grid.GridView GridView { get;}
    }
}
