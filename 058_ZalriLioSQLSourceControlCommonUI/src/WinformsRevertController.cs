/*
 * Reverts a change set through a UI task runner. It gets a cancellable revert operation from the
 * change set and runs it with progress messages for the running, success, cancelling, cancelled
 * and aborted states, plus an error message. It then calls ExecutePostTask and returns the
 * runner's DialogResult.
 */
using System;
using System.Windows.Forms;
using ZalriLio.SQLSourceControl.Engine.Diff;
using ZalriLio.SQLSourceControl.Engine.Utils.Task;
using ZalriLio.SQLSourceControl.Resources.CommonUI.UiStrings;

namespace ZalriLio.SQLSourceControl.CommonUI
{
    class WinformsRevertController : IWinformsRevertController
    {
        readonly IUiTaskRunner m_WinformsUiTaskRunner;

        public WinformsRevertController(
            IUiTaskRunner winformsUiTaskRunner)
        {
            if (winformsUiTaskRunner == null) throw new ArgumentNullException("winformsUiTaskRunner");
            m_WinformsUiTaskRunner = winformsUiTaskRunner;
        }

        public DialogResult RevertChangeSet(ToRevertChangeSet changeSet)
        {
            if (changeSet == null) throw new ArgumentNullException("changeSet");
            // The same revert object is both run by the task runner and asked afterwards to run
            // its post-task step.
            var revert = changeSet.GetCancellableRevert();

            var result = m_WinformsUiTaskRunner.RunTask(revert,
                                                        UiStrings.RevertBoundDatabaseProgressRunning,
                                                        UiStrings.RevertBoundDatabaseProgressSuccess,
                                                        UiStrings.RevertBoundDatabaseProgressCancelling,
                                                        UiStrings.RevertBoundDatabaseProgressCancelled,
                                                        UiStrings.RevertBoundDatabaseProgressAborted,
                                                        "An exception occurred whilst reverting");

            // ExecutePostTask is called whatever result RunTask reports. If RunTask throws, this
            // line is not reached, because nothing here catches the exception.
            revert.ExecutePostTask();

            return result;
        }
    }
}
