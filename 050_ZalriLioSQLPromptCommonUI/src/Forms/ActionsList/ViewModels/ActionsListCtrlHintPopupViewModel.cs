/*
 * View model for a hint popup whose single command opens a modal dialog that asks whether to
 * disable the actions list. It passes its own IUIOptions to that dialog's view model, so the
 * dialog changes the same options object.
 */
using System.Windows.Input;
using System.Windows.Interop;
using ZalriLio.SQLPrompt.CommonUI.Forms.ActionsList.Views;
using ZalriLio.SqlPrompt.Metadata.Options;
using ZalriLio.SqlPrompt.Metadata.UI;

namespace ZalriLio.SQLPrompt.CommonUI.Forms.ActionsList.ViewModels
{
    public class ActionsListCtrlHintPopupViewModel : ViewModelBase
    {
        public ICommand DisableActionsListCommand { get; set; }

        private readonly IUIOptions _uiOptions;
        private readonly IWindowPositionService _windowPositionService;

        public ActionsListCtrlHintPopupViewModel(IUIOptions uiOptions, IWindowPositionService windowPositionService)
        {
            _uiOptions = uiOptions;
            _windowPositionService = windowPositionService;
            DisableActionsListCommand = new RelayCommand(DoDisableActionsList);
        }

        /// <summary>
        /// A new view model and dialog are built on each invocation; ShowDialog blocks until the
        /// dialog closes, and any change comes from the dialog's own command.
        /// </summary>
        private void DoDisableActionsList()
        {
            var viewModel = new DisableActionsListDialogViewModel(_uiOptions);
            var view = new DisableActionsListDialog(_windowPositionService) { DataContext = viewModel };

            view.ShowDialog();
        }
    }
}
