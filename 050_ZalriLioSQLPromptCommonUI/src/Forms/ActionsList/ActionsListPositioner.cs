/*
 * Computes positions for the hint popup and the actions list from the editor's window rectangle
 * and caret location, converting device pixels to WPF units via WpfUtils. The hint sits at the
 * editor's left edge, level with the selection end. The list goes directly under it, and both move
 * up together if the list would go below the editor.
 */
using System.Windows;
using ZalriLio.SqlPrompt.Metadata.Editor;
using ZalriLio.SqlPrompt.Metadata.UI;

namespace ZalriLio.SQLPrompt.CommonUI.Forms.ActionsList
{
    internal class ActionsListPositioner
    {
        private const int _scrollBarHeight = 17;
        private readonly IEditor _editorWindow;

        public ActionsListPositioner(IEditor editorWindow)
        {
            _editorWindow = editorWindow;
        }

        public void SetHintPopupPosition(IActionsListCtrlHintPopup ctrlHintPopup)
        {
            var ctrlHintPosition = GetCtrlHintPosition();
            ctrlHintPopup.HorizontalOffset = ctrlHintPosition.X;
            ctrlHintPopup.VerticalOffset = ctrlHintPosition.Y;
            ctrlHintPopup.IsOpen = true;
        }

        public void SetActionsListWindowPosition(IActionsList actionsList, IActionsListCtrlHintPopup ctrlHintPopup)
        {
            var actualHeight = ctrlHintPopup.GetActualHeight();
            actionsList.Left = ctrlHintPopup.HorizontalOffset;
            // Minus 1 overlaps the hint's bottom edge by one unit; for example, offset 100 and
            // hint height 20 give a top of 119.
            actionsList.Top = ctrlHintPopup.VerticalOffset + actualHeight - 1;
        }

        public void RepositionPopupsInsideEditorWindow(IActionsList actionsList, IActionsListCtrlHintPopup ctrlHintPopup)
        {
            if (actionsList == null || ctrlHintPopup == null)
                return;

            var rect = _editorWindow.WindowRect;
            var bottomOfEditor = rect.Top + rect.Height;
            // The scroll bar height is subtracted in device pixels before converting, so the list
            // stops above the scroll bar.
            var wpfOfBottom = WpfUtils.RealPixelsToWpf(new System.Drawing.Point(0, bottomOfEditor - _scrollBarHeight)).Y;

            var bottomOfActionsListWindow = actionsList.Top + actionsList.ActualHeight;

            if (bottomOfActionsListWindow > wpfOfBottom)
            {
                // Example: limit 600, list top 550, height 80 gives a bottom of 630, 30 too low.
                // The list top becomes 520 and the hint moves up 30 too, keeping them joined.
                var distanceToMove = bottomOfActionsListWindow - wpfOfBottom;
                actionsList.Top -= distanceToMove;

                ctrlHintPopup.VerticalOffset -= distanceToMove;
            }
        }

        private Point GetCtrlHintPosition()
        {
            var selection = _editorWindow.Selection;
            var wpf = WpfUtils.RealPixelsToWpf(_editorWindow.GetLocationForCaretPosition(selection.End, out _, out _));
            wpf.Offset(0, -2);

            var rect = _editorWindow.WindowRect;
            var bottomOfEditorWindow = WpfUtils.RealPixelsToWpf(new System.Drawing.Point(0, rect.Top + rect.Height)).Y;
            var topOfEditorWindow = WpfUtils.RealPixelsToWpf(new System.Drawing.Point(0, rect.Top)).Y;

            // Example: with the editor bottom at 800, a caret at Y 790 is clamped to 763. A caret
            // above the editor top is pulled down to the top.
            if (wpf.Y > bottomOfEditorWindow - 37)
            {
                wpf.Y = bottomOfEditorWindow - 37;
            }
            else if (wpf.Y < topOfEditorWindow)
            {
                wpf.Y = topOfEditorWindow;
            }

            wpf.X = WpfUtils.RealPixelsToWpf(new System.Drawing.Point(rect.Left, 0)).X + 2;
            return wpf;
        }
    }
}
