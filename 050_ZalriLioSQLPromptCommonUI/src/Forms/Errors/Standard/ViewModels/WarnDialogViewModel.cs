/*
 * Backs a warning dialog whose continue and cancel commands record the user's choice in
 * ShouldContinue and then close the dialog through the delegate passed in.
 */
using System;
using System.Windows.Input;
using ZalriLio.SqlPrompt.Metadata.UI;
using RelayCommand = ZalriLio.SqlPrompt.Metadata.UI.RelayCommand;

namespace ZalriLio.SQLPrompt.CommonUI.Forms.Errors.Standard.ViewModels
{
	public class WarnDialogViewModel : IWarnDialogViewModel
	{
		public Action Close;

		public WarnDialogViewModel(
			string title,
			string message,
			Action closeDialog)
		{
			ShouldContinue = false;
			Title = title;
			Message = message;
			ContinueCommand = new RelayCommand(() =>
			{
				ShouldContinue = true;
				Close();
			});
			CancelCommand = new RelayCommand(() =>
			{
				ShouldContinue = false;
				Close();
			});
			// The command lambdas read the Close field when they run, so assigning it after
			// creating them works, and any later change to Close alters what both commands call.
			Close = closeDialog;
		}

		public string Title { get; set; }
		public string Message { get; set; }
		public ICommand ContinueCommand { get; }
		public ICommand CancelCommand { get; }
		public bool ShouldContinue { get; private set; }
	}
}
