/*
 * Contracts for actions list candidates: a source yields candidate view models, each carrying its
 * data and an Execute action. A separate dialog view model holds a settable disable flag and
 * command, plus its title and message text.
 */
using System.Collections.Generic;
using System.Windows.Input;

using ZalriLio.SqlPrompt.Core.Core;

namespace ZalriLio.SQLPrompt.CommonUI.Forms.ActionsList.ViewModels {
    public interface IActionsListCandidateSource {
        IEnumerable<IActionsListCandidateViewModel> GetActionsListCandidates();
    }

    public interface IActionsListCandidateViewModel {
        ActionsListCandidateData ActionsListCandidateData { get; }
        void Execute();
    }

    public interface IDisableActionsListDialogViewModel {
        bool DisableActionsList { get; set; }
        string WindowTitle { get; }
        string MessageText { get; }
        ICommand DisableCommand { get; set; }
    }
}
