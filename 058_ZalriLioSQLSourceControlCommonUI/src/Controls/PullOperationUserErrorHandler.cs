/*
 * Wraps a Git pull so that known pull failures are reported to the user instead of escaping to the
 * caller. The pull runs inside a MutexedCancellableOperation built from the status handler
 * factory. A GitPullException is turned into a localized message, and the message box is handed to
 * the delayed invoker. Any other exception passes through unchanged.
 */
using System;
using ZalriLio.SQLSourceControl.CommonResources.Services;
using ZalriLio.SQLSourceControl.CommonUI.Dialogs;
using ZalriLio.SQLSourceControl.Engine.Diff;
using ZalriLio.SQLSourceControl.Engine.Interfaces.CrossCutting.Task;
using ZalriLio.SQLSourceControl.Engine.Utils.Task;
using ZalriLio.SQLSourceControl.UI.Services;
using ZalriLio.Vcs.Common.Git;
using ErrorStrings = ZalriLio.SQLSourceControl.Resources.CommonUI.ErrorStrings.ErrorStrings;

namespace ZalriLio.SQLSourceControl.CommonUI.Controls
{
    internal class PullOperationUserErrorHandler
    {
        private readonly IStatusHandlerFactory m_StatusHandlerFactory;
        private readonly IDelayedInvoker m_DelayedInvoker;

        public PullOperationUserErrorHandler(IStatusHandlerFactory statusHandlerFactory, IDelayedInvoker delayedInvoker)
        {
            if (statusHandlerFactory == null)
                throw new ArgumentNullException(nameof(statusHandlerFactory));
            if (delayedInvoker == null)
                throw new ArgumentNullException(nameof(delayedInvoker));

            m_StatusHandlerFactory = statusHandlerFactory;
            m_DelayedInvoker = delayedInvoker;
        }

        public ICancellableOperation<IChangeSetWithWorkspace> AddUserErrorNotification(
            ICancellableOperation pullOperation)
        {
            // The status argument passed by the wrapper is ignored, because the wrapped pull
            // operation takes no status.
            return new MutexedCancellableOperation<IChangeSetWithWorkspace>(
                status => InvokeAndNotifyUserError(pullOperation), m_StatusHandlerFactory);
        }

        private IChangeSetWithWorkspace InvokeAndNotifyUserError(ICancellableOperation pullOperation)
        {
            try
            {
                pullOperation.Invoke();
            }
            catch (GitPullException ex)
            {
                string errorMessage;
                // Only a missing tracking branch adds detail, by formatting the branch name into
                // its resource string. Any other PullError value gets the generic message.
                switch (ex.PullError)
                {
                    case PullError.NoTrackingBranch:
                        errorMessage = string.Format(ErrorStrings.PullError_NoTrackingBranch, ex.BranchName);
                        break;
                    case PullError.NoRemoteRepository:
                        errorMessage = ErrorStrings.PullError_NoRemoteRepository;
                        break;
                    default:
                        errorMessage = ErrorStrings.PullError_DefaultMessage;
                        break;
                }

                ShowErrorDialog(errorMessage);
            }

            // The result is null whether the pull succeeded or failed, so this wrapper never
            // supplies a change set.
            return null;
        }

        private void ShowErrorDialog(string errorMessage)
        {
            // The message box is passed to the delayed invoker rather than opened directly inside
            // the catch block.
            m_DelayedInvoker.Invoke(() => ShowMessageBox(errorMessage), null);
        }

        private static void ShowMessageBox(string errorMessage)
        {
            new MessageBox(ErrorStrings.PullError_Title, errorMessage).ShowDialog();
        }
    }
}
