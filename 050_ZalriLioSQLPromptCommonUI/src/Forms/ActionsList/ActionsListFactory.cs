/*
 * Builds the two windows of the actions list: the hint popup, bound to a view model over the UI
 * options and window position service, and the list window, bound to a view model over the
 * candidates and given the focus controller.
 */
using System.Collections.Generic;
using ZalriLio.SQLPrompt.CommonUI.Forms.ActionsList.ViewModels;
using ZalriLio.SQLPrompt.CommonUI.Forms.ActionsList.Views;
using ZalriLio.SQLPrompt.CommonUI.Wpf;
using ZalriLio.SqlPrompt.Options.UI;

namespace ZalriLio.SQLPrompt.CommonUI.Forms.ActionsList
{
    internal sealed class ActionsListFactory : IActionsListFactory
    {
        private readonly IWpfKeyboardFocusController _keyboardFocusController;
        private readonly IWindowPositionService _windowPositionService;

        public ActionsListFactory(
            IWpfKeyboardFocusController keyboardFocusController,
            IWindowPositionService windowPositionService)
        {
            _keyboardFocusController = keyboardFocusController;
            _windowPositionService = windowPositionService;
        }

        public IActionsListCtrlHintPopup CreateCtrlHintPopup(UIOptions options)
        {
            return new ActionsListCtrlHintPopup
            {
                DataContext = new ActionsListCtrlHintPopupViewModel(options, _windowPositionService)
            };
        }

        public IActionsList CreateActionsListWindow(
            IActionsListCtrlHintPopup ctrlHintPopup, IEnumerable<IActionsListCandidateViewModel> candidates)
        {
            // The hint popup is handed to the window so it can tell a mouse press on the hint from
            // one elsewhere.
            return new ActionsListWindow(_keyboardFocusController, _windowPositionService)
            {
                DataContext = new ActionsListWindowViewModel(candidates),
                CtrlHintPopup = ctrlHintPopup
            };
        }
    }
}
