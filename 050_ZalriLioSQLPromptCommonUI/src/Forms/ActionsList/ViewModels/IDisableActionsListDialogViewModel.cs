/*
 * Dialog view model with fixed title and message text, a settable disable flag and a settable
 * command.
 */
using System.Windows.Input;

namespace ZalriLio.SQLPrompt.CommonUI.Forms.ActionsList.ViewModels
{
	public interface IDisableActionsListDialogViewModel
	{
		bool DisableActionsList { get; set; }

		string WindowTitle { get; }

		string MessageText { get; }

		ICommand DisableCommand { get; set; }
	}
}
