/*
 * Holds an error dialog's title and message, both fixed at construction, and a close command that
 * calls Close each time it runs.
 */
using System.Windows.Input;
using ZalriLio.SqlPrompt.Metadata.UI;

namespace ZalriLio.SQLPrompt.CommonUI.Forms.Errors.Standard.ViewModels
{
	internal class ErrorDialogViewModel : ViewModelBase, IErrorDialogViewModel
	{
		public ErrorDialogViewModel(string title, string message)
		{
			Title = title;
			Message = message;
			CloseCommand = new RelayCommand(() =>
			{
				Close();
			});
		}

		public string Title { get; }
		public string Message { get; }
		public ICommand CloseCommand { get; }
	}
}
