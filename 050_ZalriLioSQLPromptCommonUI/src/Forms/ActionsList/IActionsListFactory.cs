/*
 * Creates a hint popup from UI options; the window method takes that popup plus candidate view
 * models, so the popup has to be created first.
 */
using ZalriLio.SQLPrompt.CommonUI.Forms.ActionsList.ViewModels;
using ZalriLio.SqlPrompt.Metadata.Options;
using System.Collections.Generic;

namespace ZalriLio.SQLPrompt.CommonUI.Forms.ActionsList
{
	public interface IActionsListFactory
	{
		IActionsListCtrlHintPopup CreateCtrlHintPopup(IUIOptions options);
		IActionsList CreateActionsListWindow(IActionsListCtrlHintPopup ctrlHintPopup, IEnumerable<IActionsListCandidateViewModel> candidates);
	}
}
