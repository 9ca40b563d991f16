/*
 * Passes exceptions to the user error form controller by wrapping each call in
 * IDelayedInvoker.InvokeWithRevertToCurrentThreadOnFail, so the controller runs through the
 * invoker rather than directly on the caller's stack.
 */
using System;
using System.Windows.Forms;
using ZalriLio.SQLSourceControl.CommonUI.ErrorHandling;

namespace ZalriLio.SQLSourceControl.CommonUI
{
    internal class ExceptionReporter : IExceptionReporter
    {
        private readonly IDelayedInvoker m_DelayedInvoker;
        private readonly IUserErrorFormController m_UserErrorFormController;

        public ExceptionReporter(IDelayedInvoker delayedInvoker, IUserErrorFormController userErrorFormController)
        {
            m_DelayedInvoker = delayedInvoker;
            m_UserErrorFormController = userErrorFormController;
        }

        public void ReportWithCheckForUserError(Exception exception)
        {
            // The lambda captures the exception, so whenever the invoker runs it, HandleError
            // receives the same object.
            m_DelayedInvoker.InvokeWithRevertToCurrentThreadOnFail(() => m_UserErrorFormController.HandleError(exception));
        }

        public void ForceSaReport(Exception exception)
        {
            // Same path, but it calls HandleDevelopmentError instead of HandleError.
            m_DelayedInvoker.InvokeWithRevertToCurrentThreadOnFail(() => m_UserErrorFormController.HandleDevelopmentError(exception));
        }
    }
}
