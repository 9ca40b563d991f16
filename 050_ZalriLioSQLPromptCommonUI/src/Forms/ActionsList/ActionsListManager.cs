/*
 * Contracts for an actions list window, its companion ctrl-hint popup, and a factory that builds
 * both. The window raises Closed and is placed through its Left and Top properties. The popup
 * raises Clicked and Closed, and its offsets, open state and expanded state can be set.
 */
using System.Collections.Generic;

namespace ZalriLio.SQLPrompt.CommonUI.Forms.ActionsList {
    public interface IActionsList {
        event System.EventHandler Closed;
        double ActualHeight { get; }
        /// <summary>
        /// Left can only be set, while Top can also be read back, for example to stack the window
        /// relative to its current vertical position.
        /// </summary>
        double Left { set; }
        double Top { get; set; }
        void Show();
        void Close();
    }

    public interface IActionsListCtrlHintPopup {
        event System.Action Clicked;
        event System.EventHandler Closed;
        double HorizontalOffset { get; set; }
        double VerticalOffset { get; set; }
        bool Expanded { set; }
        bool IsOpen { get; set; }

        void ForceRefresh();
        bool IsMouseOver();
        double GetActualHeight();
    }

    public interface IActionsListFactory {
        IActionsListCtrlHintPopup CreateCtrlHintPopup(ZalriLio.SqlPrompt.Options.UI.UIOptions options);

        /// <summary>
        /// The window is built from a hint popup the caller already has, so CreateCtrlHintPopup
        /// must run first; candidates supplies the entries to show.
        /// </summary>
        IActionsList CreateActionsListWindow(
            ZalriLio.SQLPrompt.CommonUI.Forms.ActionsList.IActionsListCtrlHintPopup ctrlHintPopup,
            IEnumerable<ZalriLio.SQLPrompt.CommonUI.Forms.ActionsList.ViewModels.IActionsListCandidateViewModel>
                candidates);
    }
}
