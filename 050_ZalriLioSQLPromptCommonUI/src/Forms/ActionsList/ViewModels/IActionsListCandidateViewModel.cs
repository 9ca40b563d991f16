/*
 * One actions list candidate: its data plus an Execute method.
 */
namespace ZalriLio.SQLPrompt.CommonUI.Forms.ActionsList.ViewModels
{
    public interface IActionsListCandidateViewModel
    {
        ActionsListCandidateData ActionsListCandidateData { get; }

        void Execute();
    }
}
