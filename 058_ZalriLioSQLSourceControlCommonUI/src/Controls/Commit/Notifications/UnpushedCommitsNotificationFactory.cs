/*
 * Decides which push-related notification, if any, to show for the database currently bound in the
 * view, based on its Git tracking status. A control is produced only when a bound database exists
 * and is linked with a local Git repository; otherwise the result is null. Unpushed commits give
 * an UnpushedCommitsNotificationControl carrying the count. A branch with no upstream gives a
 * push-to-create-upstream control. Both receive the caller's push action as their button handler.
 */
using System;
using ZalriLio.SQLSourceControl.CommonUI.Initialization;
using ZalriLio.Vcs.Definitions.Model.Git;

namespace ZalriLio.SQLSourceControl.CommonUI.Controls.Commit.Notifications
{
    internal class UnpushedCommitsNotificationFactory : IUnpushedCommitsNotificationFactory
    {
        private readonly IViewController m_ViewController;

        public UnpushedCommitsNotificationFactory(IViewController viewController)
        {
            // Null is rejected here, so CreateNotification can use the controller without checks.
            if (viewController == null) throw new ArgumentNullException("viewController");

            m_ViewController = viewController;
        }

        public CommitNotificationControl CreateNotification(Action pushChangesAction)
        {
            CommitNotificationControl alertNotification = null;
            
            // Both checks must pass; with no bound database or no local Git link, the result stays
            // null.
            if (m_ViewController.TryGetCurrentBoundDatabase(out var boundDatabase) &&
                m_ViewController.IsLinkedWithGitLocal(boundDatabase.DatabaseId))
            {
                var trackingStatus = boundDatabase.GetGitTrackingStatus();

                switch (trackingStatus.BranchStatus)
                {
                    case GitBranchStatus.UpToDate:
                        alertNotification = null; //To get rid of the alert
                        break;
                    case GitBranchStatus.UnpushedCommits:
                        alertNotification = GetNotificationControlForUnpushedCommits(trackingStatus.NumberOfUnpushedCommits,
                                                                                     pushChangesAction);
                        break;
                    case GitBranchStatus.NoUpstream:
                        alertNotification = GetAlertControlForCreatingUpstream(trackingStatus.NumberOfRemotes, pushChangesAction);
                        break;
                    default:
                        // Any status other than the three handled throws rather than returning
                        // null.
                        throw new NotSupportedException(
                            "Unsupported branch status: " + trackingStatus.BranchStatus);
                }
            }

            return alertNotification;
        }

        /// <summary>
        /// Returns a control only when there is exactly one remote. With zero or several remotes it
        /// returns null, and no upstream notification is shown.
        /// </summary>
        static PushToCreateUpstreamNotificationControl GetAlertControlForCreatingUpstream(int numberOfRemotes, Action pushChangesAction)
        {
            PushToCreateUpstreamNotificationControl alert = null;
            if (numberOfRemotes != 1)
            {
                return alert;
            }

            alert = new PushToCreateUpstreamNotificationControl
            {
                PushButtonClick = pushChangesAction
            };
            return alert;
        }

        /// <summary>
        /// A count of 0 or below returns null, so nothing is shown even though the status reports
        /// unpushed commits. Otherwise the control receives the push action and the count, which
        /// selects its message text.
        /// </summary>
        CommitNotificationControl GetNotificationControlForUnpushedCommits(int numberOfUnpushedCommits, Action pushChangesAction)
        {
            if (numberOfUnpushedCommits <= 0)
            {
                return null;
            }

            var commitNotification = new UnpushedCommitsNotificationControl
            {
                PushButtonClick = pushChangesAction
            };

            commitNotification.SetNumberOfCommits(numberOfUnpushedCommits);
            return commitNotification;
        }
    }
}
