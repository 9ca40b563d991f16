/*
 * Backs a warning dialog with Continue and Cancel commands. Each command records the choice in
 * ShouldContinue and then invokes the Close delegate, so the caller can read the result after the
 * dialog closes.
 */
using System;
using System.Windows.Input;
using ZalriLio.SqlPrompt.Metadata.UI;

namespace ZalriLio.SQLPrompt.CommonUI.Forms.Errors.Standard.ViewModels
{
    public class WarnDialogViewModel : IWarnDialogViewModel
    {
        public Action Close;

        public WarnDialogViewModel(string title, string message, Action closeDialog)
        {
            ShouldContinue = false;
            Title = title;
            Message = message;
            ContinueCommand = new RelayCommand(() =>
            {
                ShouldContinue = true;
                Close();
            } );
            CancelCommand = new RelayCommand(() =>
            {
                ShouldContinue = false;
                Close();
            } );
            // The lambdas read Close only when they execute, so assigning it here, after they are
            // created, works. Reassigning this public field later changes what both commands call.
            Close = closeDialog;
        }

        public string Title { get; set; }
        public string Message { get; set; }
        public ICommand ContinueCommand { get; }
        public ICommand CancelCommand { get; }
        public bool ShouldContinue { get; private set; }
    }
}
