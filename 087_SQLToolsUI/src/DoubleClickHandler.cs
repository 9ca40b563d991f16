/*
 * Callback type for grid double-clicks that receives the DevExpress GridHitInfo of the clicked
 * point.
 */
using DevExpress.XtraGrid.Views.Grid.ViewInfo;

internal delegate void DoubleClickHandler(object sender, GridHitInfo gridHitInfo);
