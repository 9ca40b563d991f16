/*
 * Supplies fixed sample popup text; opening the dialog from it yields a new
 * FakeErrorDialogViewModel instead of a real connection error.
 */
namespace ZalriLio.SQLPrompt.CommonUI.Forms.Errors.ViewModels
{
    public class FakeErrorPopupViewModel : IErrorPopupViewModel
    {
        public string DatabaseName { get; private set; }
        public string ToolTipText { get; private set; }

        public IErrorDialogViewModel GetErrorDialogViewModel() => new FakeErrorDialogViewModel();
        
        public FakeErrorPopupViewModel()
        {
            DatabaseName = "Database with a really long name";
            ToolTipText = $"A calamitous exception has occurred.";
        }
    }
}
