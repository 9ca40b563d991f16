using System;
using System.Collections.Generic;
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
        private readonly List<SyncPageBase> m_Pages = new List<SyncPageBase>();
        private readonly Button m_Back = new Button { Text = "< &Back" }, m_Next = new Button { Text = "&Next >" },
            m_Synchronize = new Button { Text = "&Synchronize Now", AutoSize = true }, m_Cancel = new Button { Text = "Cancel" };
        private int m_Page = -1;

        public event EventHandler<EventArgs> Cancelled;

        /// <summary>
        /// The pages in their order: the tool's dependencies page when it shows one, the backup
        /// page when the target is to be backed up first, then the review; Back and Next move between them, Synchronize Now runs the executor's sync
        /// action from the last. Each page fills itself as it is shown and saves as it is left.
        /// </summary>
        public SynchronizationWizard()
        {
            Text = "Synchronization Wizard";
            ClientSize = new System.Drawing.Size(869, 450);
            var buttons = new FlowLayoutPanel { Dock = DockStyle.Bottom, FlowDirection = FlowDirection.RightToLeft, Height = 34 };
            buttons.Controls.AddRange(new Control[] { m_Cancel, m_Synchronize, m_Next, m_Back });
            Controls.Add(buttons);
            CancelButton = m_Cancel;
            m_Back.Click += delegate { ShowPage(m_Page - 1, false); };
            m_Next.Click += delegate { ShowPage(m_Page + 1, true); };
            m_Synchronize.Click += delegate { Synchronize(); };
            m_Cancel.Click += delegate {
                Cancelled?.Invoke(this, EventArgs.Empty);
                DialogResult = DialogResult.Cancel;
            };
            Load += delegate {
                if (ApplicationConfiguration.ComponentSettings.ShowDependencies)
                    m_Pages.Add(ApplicationConfiguration.ComponentSettings.SyncDependenciesPage(this));
                if (GetExecutor().BackupOrSnapshotTarget)
                    m_Pages.Add(new SyncBackupPage(this));
                m_Pages.Add(new SyncReviewPage(this));
                foreach (SyncPageBase page in m_Pages) {
                    page.Dock = DockStyle.Fill;
                    page.Visible = false;
                    page.ValidationChanged += (sender, e) => m_Next.Enabled = m_Synchronize.Enabled = e.IsValid;
                    Controls.Add(page);
                    page.BringToFront();
                }
                ShowPage(0, true);
            };
        }

        /// <summary>
        /// Leaves the current page (saving it; going forward stops on a page that does not save)
        /// and shows page index once it has filled itself.
        /// </summary>
        private void ShowPage(int index, bool moveNext)
        {
            if (m_Page >= 0 && (!m_Pages[m_Page].SaveState(moveNext) && moveNext))
                return;
            if (m_Pages[index].DoPopulationWork() != DialogResult.OK)
                return;
            if (m_Page >= 0)
                m_Pages[m_Page].Visible = false;
            m_Page = index;
            m_Pages[index].Visible = true;
            m_Back.Enabled = index > 0;
            m_Next.Enabled = index < m_Pages.Count - 1;
            m_Synchronize.Enabled = index == m_Pages.Count - 1;
        }

        /// <summary>
        /// Runs the chosen sync action; the wizard closes with OK when it succeeded.
        /// </summary>
        private void Synchronize()
        {
            if (!m_Pages[m_Page].SaveState(true))
                return;
            if (GetExecutor().RunSyncAction(this, null) == DialogResult.OK)
                DialogResult = DialogResult.OK;
        }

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
