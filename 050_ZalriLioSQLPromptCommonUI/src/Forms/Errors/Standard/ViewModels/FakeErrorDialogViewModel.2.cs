/*
 * Supplies fixed sample title and message text; CloseCommand stays null unless a caller assigns
 * it.
 */
using System.Windows.Input;

namespace ZalriLio.SQLPrompt.CommonUI.Forms.Errors.Standard.ViewModels
{
    internal class FakeErrorDialogViewModel : IErrorDialogViewModel
    {
        public string Title => "Error title";

        public string Message => "This is the message. Message message";

        public ICommand CloseCommand { get; set; }
    }
}
