/*
 * Supplies the texts for a two-button dialog, the action run on accept, and an Action<bool> that
 * receives the do-not-ask-again choice for persisting.
 */
using System;

namespace ZalriLio.SQLSourceControl.CommonUI.Dialogs;

public interface ISimpleChoiceRememberingDialogInitializer
{
    string TitleText { get; }

    string MessageText { get; }

    string AcceptButtonText { get; }

    string CancelButtonText { get; }

    Action AcceptAction { get; }

    Action<bool> DoNotAskAgainPersistanceAction { get; }
}
