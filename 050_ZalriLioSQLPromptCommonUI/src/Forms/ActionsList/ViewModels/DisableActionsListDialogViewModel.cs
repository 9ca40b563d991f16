/*
 * Dialog view model with a fixed title and message whose DisableCommand turns off an option on the
 * IUIOptions passed in.
 */
using System.Windows.Input;
using ZalriLio.SqlPrompt.Metadata.Options;
using ZalriLio.SqlPrompt.Metadata.UI;

namespace ZalriLio.SQLPrompt.CommonUI.Forms.ActionsList.ViewModels
{
    public class DisableActionsListDialogViewModel : ViewModelBase, IDisableActionsListDialogViewModel
    {
        private readonly IUIOptions _uiOptions;
        public string WindowTitle { get; } = "Disable actions list?";
        public string MessageText { get; } = "If you want to use the actions list later, you can enable it from the SQL Prompt options.";

        public bool DisableActionsList { get; set; }

        public ICommand DisableCommand { get; set; }

        public DisableActionsListDialogViewModel(IUIOptions uiOptions)
        {
            _uiOptions = uiOptions;
            DisableCommand = new RelayCommand(Disable);
        }

        /// <summary>
        /// Sets EnableSurroundWithPopup to false on the options instance given to the constructor,
        /// as soon as the command fires.
        /// </summary>
        private void Disable()
        {
            _uiOptions.EnableSurroundWithPopup = false;
        }
    }
}
