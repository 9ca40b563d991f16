/*
 * Converts editor coordinates, which are in real screen pixels, into WPF units to place the hint
 * popup and the list window. The popup goes at the editor's left edge, level with the end of the
 * selection and clamped to the editor's height. The list is placed just below the popup. If the
 * list runs below the editor, both are shifted up by the same amount.
 */
using System.Windows;
using ZalriLio.SQLPrompt.CommonUI.Editor;
using ZalriLio.SqlPrompt.Metadata.Editor;
using ZalriLio.SqlPrompt.Metadata.UI;

namespace ZalriLio.SQLPrompt.CommonUI.Forms.ActionsList
{
    /// <summary>
    /// Positions the hint popup and the actions list window inside the editor window
    /// </summary>
    internal class ActionsListPositioner
    {
        /// <summary>
        /// Subtracted in real pixels before conversion, so the list stops above a horizontal
        /// scrollbar at the editor's bottom.
        /// </summary>
        private const int c_ScrollBarHeight = 17;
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
            var ctrlHintActualHeight = ctrlHintPopup.GetActualHeight();

            actionsList.Left = ctrlHintPopup.HorizontalOffset;
            // Subtracting 1 makes the list overlap the popup's bottom edge by one unit.
            actionsList.Top = ctrlHintPopup.VerticalOffset + ctrlHintActualHeight - 1;
        }

        public void RepositionPopupsInsideEditorWindow(IActionsList actionsList, IActionsListCtrlHintPopup ctrlHintPopup)
        {
            if (actionsList == null || ctrlHintPopup == null)
            {
                return;
            }

            var windowRect = _editorWindow.WindowRect;
            var windowBottom = windowRect.Top + windowRect.Height;
            var windowBottomInWpf = WpfUtils.RealPixelsToWpf(new System.Drawing.Point(0, windowBottom - c_ScrollBarHeight)).Y;
            var actionsListBottom = actionsList.Top + actionsList.ActualHeight;
            // Example: editor bottom at 800, list top 700 and height 150 give a bottom of 850 and
            // an offset of 50. The list moves to 650 and the popup moves up by 50 as well, so the
            // two stay joined.
            if (actionsListBottom > windowBottomInWpf)
            {
                var offset = actionsListBottom - windowBottomInWpf;
                actionsList.Top = actionsList.Top - offset;
                ctrlHintPopup.VerticalOffset = ctrlHintPopup.VerticalOffset - offset;
            }
        }

        private Point GetCtrlHintPosition()
        {
            var selection = _editorWindow.Selection;
            var ctrlHintPosition = WpfUtils.RealPixelsToWpf(_editorWindow.GetLocationForCaretPosition(selection.End, out _, out _));
            // Lifts the anchor 2 units above the caret location.
            ctrlHintPosition.Offset(0, -2);

            var windowRect = _editorWindow.WindowRect;
            var windowBottom = WpfUtils.RealPixelsToWpf(new System.Drawing.Point(0, windowRect.Top + windowRect.Height)).Y;
            var windowTop = WpfUtils.RealPixelsToWpf(new System.Drawing.Point(0, windowRect.Top)).Y;
            // Example: editor bottom at 600 and caret Y at 590 give 563; a caret above the
            // editor's top snaps to the top instead.
            if (ctrlHintPosition.Y > (windowBottom - 37))
            {
                ctrlHintPosition.Y = (windowBottom - 37);
            }
            else if (ctrlHintPosition.Y < windowTop)
            {
                ctrlHintPosition.Y = windowTop;
            }

            // X ignores the caret column and uses the editor's left edge plus 2 units.
            ctrlHintPosition.X = WpfUtils.RealPixelsToWpf(new System.Drawing.Point(windowRect.Left, 0)).X + 2;
            return ctrlHintPosition;
        }
    }
}
