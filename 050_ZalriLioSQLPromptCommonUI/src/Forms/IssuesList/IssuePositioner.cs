/*
 * Computes where an issue's popup goes. Vertically it uses the caret location at the end of the
 * issue, and horizontally the editor window's left edge, both converted from real pixels to WPF
 * units. Computing the position also records whether that point lies within the editor's vertical
 * range. IsIssueWithinScreenBounds combines that result with editor focus.
 */
using System.Drawing;
using ZalriLio.SqlPrompt.Analysis.Engine;
using System.Windows;
using ZalriLio.SqlPrompt.Analysis.Engine.Issues;
using ZalriLio.SQLPrompt.CommonUI.CodeAnalysis.Views;
using ZalriLio.SqlPrompt.Metadata.Editor;
using ZalriLio.SqlPrompt.Metadata.UI;

namespace ZalriLio.SQLPrompt.CommonUI.Forms.IssuesList
{
    internal class IssuePositioner
    {
        private readonly IEditor _editorWindow;
        private readonly IAnalysisIssue _analysisIssue;
        /// <summary>
        /// Space in WPF units kept below the issue. With the editor spanning Y 100 to 600, an issue
        /// end at Y 570 is out of bounds because 570 exceeds 600 − 35 = 565.
        /// </summary>
        private const int _issuePopupYOffset = 35;
        private bool _isIssueWithinScreenBounds;

        public IssuePositioner(IEditor editorWindow, IAnalysisIssue analysisIssue)
        {
            _editorWindow = editorWindow;
            _analysisIssue = analysisIssue;
        }

        public bool IsIssueWithinScreenBounds
        {
            // Stays false until SetPosition(IssuePopup) has run, and reads false whenever the
            // editor lacks focus.
            get { return _editorWindow.HasFocus && _isIssueWithinScreenBounds; }
            private set { _isIssueWithinScreenBounds = value; }
        }

        public void SetPosition(IssuePopup issuePopup)
        {
            var issuePopupPosition = GetIssuePopupPosition();
            issuePopup.HorizontalOffset = issuePopupPosition.X;
            issuePopup.VerticalOffset = issuePopupPosition.Y;
        }

        public void SetPosition(IssueActionsWindow issueActionsWindow, double left, double top)
        {
            issueActionsWindow.Left = left;
            issueActionsWindow.Top = top;
        }

        private System.Windows.Point GetIssuePopupPosition()
        {
            var issueArea = _analysisIssue.Area;
            var issuePopup = _editorWindow.GetLocationForCaretPosition(issueArea.End, out _, out _).RealPixelsToWpf();

            var editorWindowRect = _editorWindow.WindowRect;

            var maximumYPositionOfEditor = new System.Drawing.Point(0, editorWindowRect.Top + editorWindowRect.Height).RealPixelsToWpf().Y;
            // Each edge is converted through a point whose other coordinate is 0, and only its Y
            // is kept.
            var minimumYPositionOfEditor = new System.Drawing.Point(0, editorWindowRect.Top).RealPixelsToWpf().Y;

            if (issuePopup.Y <= (maximumYPositionOfEditor - _issuePopupYOffset) && issuePopup.Y >= minimumYPositionOfEditor)
            {
                IsIssueWithinScreenBounds = true;
            }
            else
            {
                IsIssueWithinScreenBounds = false;
            }

            // X comes from the editor's left edge, not the issue's column, so every popup lines up
            // at the editor margin.
            issuePopup.X = new System.Drawing.Point(editorWindowRect.Left, 0).RealPixelsToWpf().X;

            return issuePopup;
        }
    }
}
