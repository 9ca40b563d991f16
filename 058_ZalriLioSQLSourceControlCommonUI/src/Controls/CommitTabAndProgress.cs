/*
 * Swaps a commit tab between the commit editor and a progress view in response to commit events.
 * Starting a commit shows the progress view and runs the commit there, and a cancel is forwarded
 * to that view. When the commit task completes, the singleton tab is cleared and a success or
 * failure toast is shown. Closing the progress tab brings the editor back.
 */
using System;
using ZalriLio.SQLSourceControl.CommonUI.Controls.Commit;
using ZalriLio.SQLSourceControl.CommonUI.Controls.EmbeddedProgressPanel;
using ZalriLio.SQLSourceControl.CommonUI.Events;
using ZalriLio.SQLSourceControl.Engine.Diff.Interfaces;
using ZalriLio.SQLSourceControl.Engine.Interfaces.Ssms;
using ZalriLio.SQLSourceControl.Engine.Utils;
using ZalriLio.SQLSourceControl.Engine.Utils.NinjectExtensions;
using ZalriLio.SQLSourceControl.UI.Services.Tabs;

namespace ZalriLio.SQLSourceControl.CommonUI.Controls
{
    class CommitTabAndProgress : OptionControl<ToCommitTabControl, CommitProgressControl>, 
        IRequireInitialization,
        IListener<StartCommitEvent>,
        IListener<CommitProgressTabClosedEvent>,
        IListener<CancelCommitEvent>,
        IListener<CommitTaskCompleteEvent>
    {
        readonly IViewController m_ViewController;

        /// <summary>
        /// Resolves the view controller from ServiceLocator. The editor starts visible and the
        /// progress view hidden.
        /// </summary>
        public CommitTabAndProgress(Func<ToCommitTabControl> t1Factory, Func<CommitProgressControl> t2Factory) 
            :this(t1Factory, t2Factory, ServiceLocator.Get<IViewController>())
        { }

        CommitTabAndProgress(Func<ToCommitTabControl> t1Factory, Func<CommitProgressControl> t2Factory, IViewController viewController) 
            : base(t1Factory, t2Factory)
        {
            m_ViewController = viewController;
            Dock = System.Windows.Forms.DockStyle.Fill;
        }

        /// <summary>
        /// The progress view is shown and the singleton tab set to none before the commit begins.
        /// </summary>
        public void OnNext(StartCommitEvent message)
        {
            SetControl(false);
            m_ViewController.SetSingletonTab(Tab.None);
            m_T2.Commit(message.Commit, message.LiveDatabaseConnection);
        }

        public void OnNext(CommitProgressTabClosedEvent message)
        {
            SetControl(true);
            // The commit text is cleared only after a successful commit, so a failed commit leaves
            // it in place for another attempt.
            if(message.Success)
                m_T1.ClearCommitText();
        }

        public void OnNext(CancelCommitEvent message) => m_T2.CancelRunningTask();

        public void OnNext(CommitTaskCompleteEvent message)
        {
            m_ViewController.ClearSingletonTab();

            if (message.Success)
            {
                m_ViewController.ShowCommitCompleteToast(message.Connection);
            }
            else
            {
                m_ViewController.ShowCommitFailedToast(message.Connection);
            }
        }

    }
}
