/*
 * Control that shows one loaded difference or a multiple-selection state and asks its host to
 * change dock or dock size through events; MainForm_SystemColorsChanged has the EventHandler
 * signature, so it can be attached to a form's SystemColorsChanged event.
 */
using System;
using DevExpress.XtraGrid.Views.Grid.ViewInfo;

namespace ZalriLio.SQLToolsUI.ApplicationHandling
{
    public interface IObjectDifferenceViewer : IControl
    {
        event EventHandler ChangeDock;
        event EventHandler<ChangeDockSizeEventArgs> ChangeDockSize;

        void MainForm_SystemColorsChanged(object sender, EventArgs e);

        void ResetGroupState();

        void LoadDifference(IDifference d);

        void MultipleDifference();

        IDifference Difference { get; }

        void ShowDifferenceType(GridHitInfo gridHitInfo);
    }
}
