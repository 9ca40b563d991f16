/*
 * Builds the two views of the feature with their view models. It hands the injected keyboard-focus
 * and window-position services to the views that need them. The list window also receives the hint
 * popup, so it can tell clicks on the popup apart from other clicks outside it.
 */
using System.Collections.Generic;
using ZalriLio.SQLPrompt.CommonUI.Forms.ActionsList.ViewModels;
using ZalriLio.SQLPrompt.CommonUI.Forms.ActionsList.Views;
using ZalriLio.SQLPrompt.CommonUI.Wpf;
using ZalriLio.SqlPrompt.Metadata.Options;

namespace ZalriLio.SQLPrompt.CommonUI.Forms.ActionsList
{
    internal class ActionsListFactory : IActionsListFactory
    {
        private readonly IWpfKeyboardFocusController _keyboardFocusController;
        private readonly IWindowPositionService _windowPositionService;

        public ActionsListFactory(IWpfKeyboardFocusController keyboardFocusController, IWindowPositionService windowPositionService)
        {
            _keyboardFocusController = keyboardFocusController;
            _windowPositionService = windowPositionService;
        }

        public IActionsListCtrlHintPopup CreateCtrlHintPopup(IUIOptions options)
        {
            // The view model gets the options and the position service; the popup view itself gets
            // nothing else.
            return new ActionsListCtrlHintPopup
            {
                DataContext = new ActionsListCtrlHintPopupViewModel(options, _windowPositionService),
            };
        }

        public IActionsList CreateActionsListWindow(IActionsListCtrlHintPopup ctrlHintPopup, IEnumerable<IActionsListCandidateViewModel> candidates)
        {
            // Candidates are passed straight to the view model unchanged; the window reaches them
            // later through DataContext.
            return new ActionsListWindow(_keyboardFocusController, _windowPositionService)
            {
                DataContext = new ActionsListWindowViewModel(candidates),
                CtrlHintPopup = ctrlHintPopup,
            };
        }
    }
}
