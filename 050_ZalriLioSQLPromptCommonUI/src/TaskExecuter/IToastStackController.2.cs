/*
 * Shows server error and trial expiry toasts, clears error popups and recomputes stacked toast
 * positions.
 */
using System;
using ZalriLio.SQLPrompt.CommonUI.Editor;

namespace ZalriLio.SQLPrompt.CommonUI.TaskExecuter
{
	public interface IToastStackController
	{
		void ShowServerErrorPopup(IEditorWindow editorWindow, string serverName, Exception exception);

		void ClearErrorPopups();

		void ShowTrialExpiryPopup();

		void RefreshStackPositions();
	}
}
