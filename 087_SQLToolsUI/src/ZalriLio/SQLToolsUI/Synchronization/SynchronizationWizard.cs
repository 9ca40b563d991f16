using System;
using System.Windows.Forms;
using ZalriLio.SQLToolsUI.ApplicationHandling;

namespace ZalriLio.SQLToolsUI.Synchronization
{
    /// <summary>
    /// The synchronization wizard's window: it hosts the sync pages and the executor that holds
    /// the wizard's settings.
    /// </summary>
    public class SynchronizationWizard : Form
    {
        private SynchronizationWizardExecutor m_Executor;

        public event EventHandler<EventArgs> Cancelled;

        /// <summary>The tool's executor, made on first use from the component settings.</summary>
        public SynchronizationWizardExecutor GetExecutor()
        {
            if (m_Executor == null)
                m_Executor = ApplicationConfiguration.ComponentSettings.SyncWizardExecutor(this);
            return m_Executor;
        }

        public void SetBackupController(BackupBeforeSyncController backupController)
        {
            ApplicationConfiguration.Controller.BackupBeforeSyncController = backupController;
        }
    }
}
