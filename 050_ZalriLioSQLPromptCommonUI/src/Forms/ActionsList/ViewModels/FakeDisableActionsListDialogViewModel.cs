/*
 * Implements IDisableActionsListDialogViewModel with the same title and message but no behaviour:
 * DisableCommand stays null unless a caller assigns it.
 */
using System.Windows.Input;

namespace ZalriLio.SQLPrompt.CommonUI.Forms.ActionsList.ViewModels
{
    public class FakeDisableActionsListDialogViewModel : IDisableActionsListDialogViewModel
    {
        public string WindowTitle { get; } = "Disable actions list?";
        public string MessageText { get; } = "If you want to use the actions list later, you can enable it from the SQL Prompt options.";

        public bool DisableActionsList { get; set; }

        public ICommand DisableCommand { get; set; }
    }
}
