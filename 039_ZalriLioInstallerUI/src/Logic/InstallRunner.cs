/*
 * Runs a list of installer actions one by one on a background thread and combines their progress
 * into a single 0–100 percentage. Start snapshots the actions and invokes each non-superseded one.
 * It then polls every 10 ms until the action finishes or Cancel sets the flag, and applies the
 * failure rule. At the end it raises Finished or Cancelled with the whole list; the constructor's
 * usage handlers run before any handler added later.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ZalriLio.Installer.Logging;
using ZalriLio.Installer.Model.Actions;
using ZalriLio.Installer.Model.Interfaces;
using ZalriLio.Installer.Model.Interfaces.Actions;
using ZalriLio.Installer.UI.Model;
using ZalriLio.Installer.UI.Resources;
using ZalriLio.Installer.UI.Support.Pfur;
using ZalriLio.Installer.ThreadHelper;

namespace ZalriLio.Installer.UI.Logic
{
    class InstallFinishedEventArgs : EventArgs
    {
        public InstallFinishedEventArgs(IList<IInstallerAction> actions)
        {
            Actions = actions;
        }

        public IList<IInstallerAction> Actions { get; }
    }

    class InstallCancelledEventArgs : EventArgs
    {
        public InstallCancelledEventArgs(IList<IInstallerAction> actions)
        {
            Actions = actions;
        }

        public IList<IInstallerAction> Actions { get; }
    }

    class InstallFailedEventArgs : EventArgs
    {
        public InstallFailedEventArgs(IInstallerAction action)
        {
            Action = action;
        }

        public IInstallerAction Action { get; }
    }

    class InstallRunner : IInstallProgress
    {
        /// <summary>
        /// Set by Cancel from another thread and read by the worker between actions and during each
        /// 10 ms wait. It is never cleared, so a runner stays cancelled.
        /// </summary>
        private bool m_CancelToken;
        private System.Threading.Thread m_Thread;
        private readonly IInstallerUsageHelper m_InstallerUsageHelper;
        static readonly ILog s_Log = LogManager.GetLogger("InstallRunner");

        /// <summary>
        /// Usage reporting is subscribed here, ahead of any outside handler, so it runs first for
        /// each event.
        /// </summary>
        public InstallRunner(IInstallerUsageHelper installerUsageHelper)
        {
            m_InstallerUsageHelper = installerUsageHelper;

            Cancelled += (o, a) =>
                            {
                                m_InstallerUsageHelper.ReportFeatureUsage(InstallerUsageEventType.InstallCancelled);
                            };

            Finished += (o, a) =>
                            {
                                m_InstallerUsageHelper.ReportProductUsage(InstallerUsageEventType.InstallComplete);
                            };

            Failed += (o, a) =>
                            {
                                m_InstallerUsageHelper.ReportFeatureUsage(InstallerUsageEventType.InstallFailed, new Dictionary<string, string> {{"actionSummaryDescription", a.Action.SummaryDescription}});
                            };
        }

        public event EventHandler<InstallProgressEventArgs> InstallProgress;
        /// <summary>
        /// Only sets the flag; the current action is aborted at the next poll and no further action
        /// starts.
        /// </summary>
        public void Cancel()
        {
            m_CancelToken = true;
        }

        public event EventHandler<InstallFinishedEventArgs> Finished;
        public event EventHandler<InstallCancelledEventArgs> Cancelled;
        public event EventHandler<InstallFailedEventArgs> Failed;

        public void Start(IEnumerable<IInstallerAction> installerActions)
        {
            // The copy fixes the list that the progress weights, abort checks and event args all
            // use.
            var actions = installerActions.ToList();
            m_Thread = ThreadCreator.Create(() =>
            {
                s_Log.Info("Starting InstallRunner");
                // Each unit of weight is worth step percent. Example: weights 1 and 3 give step
                // 25. At 50% through the first action the bar shows 0 + 50*25*1/100 = 12, after it
                // 25, and at 50% through the second 25 + 50*25*3/100 = 62.
                var step = 100.0 / actions.Sum(x => x.Weight);
                double progress = 0;

                foreach (var action in actions)
                {
                    if (m_CancelToken)
                    {
                        s_Log.Info("Cancelling...");
                        break;
                    }
                    s_Log.Info($"Starting action: {action}");

                    // Superseded actions are not run but still add their weight, so the bar keeps
                    // its scale.
                    if (action.Result.InstallResult != InstallResult.Superseded)
                    {
                        InvokeInstallProgress("", action.ProgressDescription, "", (int) progress);
                        // Captured per action, so the progress handler adds to this action's own
                        // starting point.
                        var progressAtStartOfAction = progress;
                        action.UpdateProgress += (sender, args) =>
                        {
                            var actionProgress = progressAtStartOfAction + ((args.ProgressPercent*step*action.Weight)/100);
                            InvokeInstallProgress("", action.ProgressDescription, args.Description, (int) actionProgress);
                        };

                        action.Invoke();

                        // Busy wait; cancellation ends it at once instead of waiting for the
                        // action to finish.
                        while (!m_CancelToken && !action.IsFinished)
                        {
                            System.Threading.Thread.Sleep(10);
                        }

                        // After an abort the loop still adds the weight and checks for failure;
                        // the next iteration's check then breaks out.
                        if (m_CancelToken)
                        {
                            s_Log.Info("Attempting to cancel action");
                            action.Abort();
                        }
                    }

                    progress += (step * action.Weight);

                    s_Log.Info($"Finished action: {action}, with result {action.Result.InstallResult}");
                    // Failed is raised before the follow-on aborts. An action marked Abort stops
                    // only the actions listed as needing it; any other failure behaviour aborts
                    // every action not yet attempted.
                    if (action.Result.InstallResult == InstallResult.Failure)
                    {
                        var failureResult = action.Result as InstallResultFailed;
                        s_Log.Error(failureResult?.Information);

                        Failed?.Invoke(this, new InstallFailedEventArgs(action));

                        if (action.BehaviourOnFailure == FailureBehaviour.Abort)
                        {
                            AbortActionsThatDependOnThisAction(action);
                        }
                        else
                        {
                            AbortAllRemainingActions(actions);
                        }
                    }
                }

                // Cancelled replaces Finished and skips the final 100% report.
                if (!m_CancelToken)
                {
                    InvokeInstallProgress(UserFacingStrings.InstallProgress_Done, "", "", 100);
                    Finished?.Invoke(this, new InstallFinishedEventArgs(actions));
                }
                else
                {
                    Cancelled?.Invoke(this, new InstallCancelledEventArgs(actions));
                }

            });
            m_Thread.Start();
        }

        /// <summary>
        /// Only InstallAction carries IsNecessaryFor; other action types abort nothing here.
        /// </summary>
        private void AbortActionsThatDependOnThisAction(IInstallerAction action)
        {
            var installAction = action as InstallAction;
            if (installAction == null) return;

            foreach (var installerAction in installAction.IsNecessaryFor)
            {
                installerAction.Abort();
            }
        }

        /// <summary>
        /// Actions that already ran keep their results; only those whose result is still
        /// InstallResultNotAttempted are aborted.
        /// </summary>
        private void AbortAllRemainingActions(IList<IInstallerAction> actions)
        {
            foreach (var installerAction in actions)
            {
                if (installerAction.Result is InstallResultNotAttempted)
                {
                    installerAction.Abort();
                }
            }
        }

        /// <summary>
        /// Handlers are called on the worker thread; Status is non-empty only in the final "done"
        /// report.
        /// </summary>
        private void InvokeInstallProgress(string status, string detail, string subDetail, int percent)
        {
            InstallProgress?.Invoke(this, new InstallProgressEventArgs {Status = status, StatusDetail = detail, StatusSubDetail = subDetail, ProgressPercent = percent});
        }
    }
}
