/*
 * Supplies a sequence of actions list candidate view models.
 */
using System.Collections.Generic;

namespace ZalriLio.SQLPrompt.CommonUI.Forms.ActionsList.ViewModels
{
    public interface IActionsListCandidateSource
    {
        IEnumerable<IActionsListCandidateViewModel> GetActionsListCandidates();
    }
}
