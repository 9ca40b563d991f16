/*
 * Routes errors by type: a UserException is shown to the user in a modal error form that has help
 * support, and any other exception goes to the error reporter instead.
 */
using System;
using ZalriLio.Shared.Controls.Help;
using ZalriLio.SQLSourceControl.Analytics.SmartAssembly;
using ZalriLio.SQLSourceControl.CommonUI.Forms;
using ZalriLio.SQLSourceControl.Engine.Model.CrossCutting.ErrorReporting;

namespace ZalriLio.SQLSourceControl.CommonUI
{
    internal class UserErrorFormController : IUserErrorFormController
    {
        private readonly WindowStack m_WindowStack;
        private readonly HelpSystem m_HelpSystem;

        public UserErrorFormController(WindowStack windowStack, HelpSystem helpSystem)
        {
            m_WindowStack = windowStack;
            m_HelpSystem = helpSystem;
        }

        private void HandleUserError(Exception exception)
        {
            // The cast holds because HandleError only calls this for a UserException; the using
            // block disposes the form once the dialog closes.
            using (var form = new UserErrorForm((UserException)exception, m_HelpSystem))
            {
                m_WindowStack.ShowDialog(form);
            }
        }

        public void HandleDevelopmentError(Exception e)
        {
            ExceptionOccurrence.Report(e);
        }

        public void HandleError(Exception exception)
        {
            if (exception is UserException)
            {
                HandleUserError(exception);
            }
            else
            {
                HandleDevelopmentError(exception);
            }
        }
    }
}
