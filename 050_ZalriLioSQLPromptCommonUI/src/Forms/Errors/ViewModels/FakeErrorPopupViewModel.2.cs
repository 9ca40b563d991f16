/*
 * Stands in for the error popup view model with a long sample database name and a fixed tooltip,
 * and hands out the fake dialog view model.
 */
namespace ZalriLio.SQLPrompt.CommonUI.Forms.Errors.ViewModels
{
    public class FakeErrorPopupViewModel : IErrorPopupViewModel
    {
        public string DatabaseName { get; private set; }
        public string ToolTipText { get; private set; }
        
        /// <summary>
        /// Returns a new fake instance on every call.
        /// </summary>
        public IErrorDialogViewModel GetErrorDialogViewModel()
        {
            return new FakeErrorDialogViewModel();
        }

        public FakeErrorPopupViewModel()
        {
            DatabaseName = "Database with a really long name";
            ToolTipText = "A calamitous exception has occurred.";
        }
    }
}
