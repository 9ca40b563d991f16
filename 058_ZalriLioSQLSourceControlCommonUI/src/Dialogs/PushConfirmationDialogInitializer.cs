/*
 * Supplies the title, message, button labels and callbacks that configure the remembering dialog
 * as the push confirmation prompt. Accepting runs an action that does nothing, so the dialog only
 * closes. The one side effect is the do-not-ask-again callback, which writes into the shared UI
 * options object. That object is required to be non-null and is held for the life of the
 * initializer.
 */
using System;
using ZalriLio.SQLSourceControl.Resources.CommonUI.UiStrings;
using ZalriLio.SQLSourceControl.UI.Services.Models;

namespace ZalriLio.SQLSourceControl.CommonUI.Dialogs
{
    internal sealed class PushConfirmationDialogInitializer : ISimpleChoiceRememberingDialogInitializer
    {
        private readonly IUIOptions m_UIOptions;
        public PushConfirmationDialogInitializer(IUIOptions uiOptions)
        {
            if (uiOptions == null) throw new ArgumentNullException("uiOptions");
            this.m_UIOptions = uiOptions;
        }
        public string TitleText
        {
            get
            {
                return UiStrings.PushConfirmation_Title;
            }
        }
        public string MessageText
        {
            get
            {
                return UiStrings.PushConfirmation_Message;
            }
        }
        public string AcceptButtonText
        {
            get
            {
                return UiStrings.PushConfirmation_AcceptButton;
            }
        }
        public string CancelButtonText
        {
            get
            {
                return UiStrings.PushConfirmation_CancelButton;
            }
        }
        /// <summary>
        /// Returns a new empty delegate on each read. The dialog calls it on accept, so it must not
        /// be null.
        /// </summary>
        public Action AcceptAction
        {
            get
            {
                return delegate
                {
                };
            }
        }
        public Action<bool> DoNotAskAgainPersistanceAction
        {
            get
            {
                // Stores the inverse of the checkbox. Ticked (true) sets ShowPushConfirmation to
                // false, so the prompt is turned off.
                return delegate(bool doNotAskAgain)
                {
                    this.m_UIOptions.ShowPushConfirmation = !doNotAskAgain;
                };
            }
        }
    }
}
