/*
 * A modal WinForms prompt whose text and accept behavior come from an initializer. The initializer
 * constructor first builds the designer controls, then overwrites their text and captures two
 * callbacks. On accept, the persistence callback runs first with the checkbox state, then the
 * accept action, and setting DialogResult closes the modal form. Cancel relies on the designer's
 * DialogResult.Cancel and runs neither callback, so the checkbox is not saved when the user
 * cancels.
 */
using System;
using System.Windows.Forms;
using System.Diagnostics.CodeAnalysis;

namespace ZalriLio.SQLSourceControl.CommonUI.Dialogs
{
    public partial class SimpleChoiceRememberingDialog : Form
    {
        /// <summary>
        /// Both callbacks are set only by the initializer constructor and are read in
        /// acceptButton_Click.
        /// </summary>
        private readonly Action m_AcceptAction;
        private readonly Action<bool> m_DoNotAskAgainPersistanceAction;

        [SuppressMessage("Microsoft.Reliability", "CA2000:Dispose objects before losing scope",
            Justification = "Find a way to fix this")]
        public SimpleChoiceRememberingDialog()
        {
            InitializeComponent();
        }

        [SuppressMessage("Microsoft.Reliability", "CA2000:Dispose objects before losing scope",
            Justification = "Find a way to fix this")]
        public SimpleChoiceRememberingDialog(ISimpleChoiceRememberingDialogInitializer initializer) : this()
        {
            if (initializer == null) throw new ArgumentNullException("initializer");

            // The title is appended to the designer caption with a " - " separator. A null or
            // empty title leaves the caption unchanged.
            if (!string.IsNullOrEmpty(initializer.TitleText)) Text = Text + " - " + initializer.TitleText;
            messageLabel.Text = initializer.MessageText;

            // Null or empty button texts fall back to "OK" and "Cancel".
            acceptButton.Text = string.IsNullOrEmpty(initializer.AcceptButtonText) ? "OK" : initializer.AcceptButtonText;
            cancelButton.Text = string.IsNullOrEmpty(initializer.CancelButtonText) ? "Cancel" : initializer.CancelButtonText;

            m_AcceptAction = initializer.AcceptAction;
            m_DoNotAskAgainPersistanceAction = initializer.DoNotAskAgainPersistanceAction;
        }

        private void acceptButton_Click(object sender, EventArgs e)
        {
            // The choice is saved before the accept action runs, so it is saved even if that
            // action throws.
            m_DoNotAskAgainPersistanceAction(doNotShowAgainCheckbox.Checked);
            m_AcceptAction();
            // Setting DialogResult on a form shown modally closes it and returns OK to the caller.
            DialogResult = DialogResult.OK;
        }
    }
}
