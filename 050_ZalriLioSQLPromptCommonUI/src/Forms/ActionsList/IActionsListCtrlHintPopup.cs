/*
 * Hint popup placed by offsets and toggled through IsOpen and Expanded; it reports mouse hover and
 * height, and raises Clicked and Closed events.
 */
using System;

namespace ZalriLio.SQLPrompt.CommonUI.Forms.ActionsList
{
    public interface IActionsListCtrlHintPopup
    {
        event Action Clicked;
        event EventHandler Closed;

        double HorizontalOffset { get; set; }
        double VerticalOffset { get; set; }
        bool Expanded { get; set; }
        bool IsOpen { get; set; }

        void ForceRefresh();
        bool IsMouseOver();
        double GetActualHeight();
    }
}
