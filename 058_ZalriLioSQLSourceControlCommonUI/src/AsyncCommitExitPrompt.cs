using System.Threading;
using System.Windows.Forms;
using ZalriLio.SQLSourceControl.CommonUI.Events;
using ZalriLio.SQLSourceControl.CommonUI.Interfaces;
using ZalriLio.SQLSourceControl.Engine.Interfaces.Ssms;
using ZalriLio.SQLSourceControl.Resources.CommonUI.UiStrings;

namespace ZalriLio.SQLSourceControl.CommonUI
{
    /// <summary>
    /// Knows from the commit messages whether a commit is running. At shutdown it asks the user
    /// whether to wait for it; on Yes it keeps the windows working until the commit reports that it
    /// ended (written from the callers: the add-in calls PromptUserIfCommitInProgress before it
    /// tears its menus down, and nothing can stop the shutdown itself).
    /// </summary>
    internal sealed class AsyncCommitExitPrompt : IAsyncCommitExitPrompt, IRequireInitialization,
        IListener<StartCommitEvent>, IListener<CommitTaskCompleteEvent>
    {
        readonly WindowStack m_WindowStack;
        volatile bool m_CommitRunning;

        public AsyncCommitExitPrompt(WindowStack windowStack)
        {
            m_WindowStack = windowStack;
        }

        public void OnNext(StartCommitEvent message) => m_CommitRunning = true;

        public void OnNext(CommitTaskCompleteEvent message) => m_CommitRunning = false;

        public void PromptUserIfCommitInProgress()
        {
            if (!m_CommitRunning)
                return;

            var answer = m_WindowStack.GetBlockingWithParent(parent => MessageBox.Show(parent,
                UiStrings.CommitInProgressOnExitText, UiStrings.CommitInProgressOnExitTitle,
                MessageBoxButtons.YesNo, MessageBoxIcon.Warning));

            // The commit ends on the UI thread (the progress panel is told through BeginInvoke), so
            // the wait lets messages through.
            while (answer == DialogResult.Yes && m_CommitRunning)
            {
                Application.DoEvents();
                Thread.Sleep(50);
            }
        }
    }
}
