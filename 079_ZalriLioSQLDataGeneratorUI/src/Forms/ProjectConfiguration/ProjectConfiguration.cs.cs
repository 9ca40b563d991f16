/*
 * Edits a SDGProjectInitialization in place in a modal dialog. The constructor clones the incoming
 * object as a baseline and loads its connection, scripts and options into the controls. OK stays
 * disabled until the connection control reports a valid state. On OK the controls are written back
 * into the same object, and the caller's commit callback decides whether the dialog closes; a
 * failed commit keeps it open and marks later attempts as retries.
 */
using System;
using System.Windows.Forms;
using ZalriLio.DalbeBex.Engine;
using ZalriLio.SQLDataGenerator.Engine.Project;
using ZalriLio.SQLDataGenerator.UI.Properties;
using ZalriLio.Shared.Controls.InteractiveHelp;
using DialogResult=System.Windows.Forms.DialogResult;

namespace ZalriLio.SQLDataGenerator.UI.Forms.ProjectConfiguration
{
    public partial class ProjectConfiguration : Form
    {
        /// <summary>
        /// Set after the commit callback returns false, and passed to every later callback so the
        /// caller can tell a retry from the first attempt.
        /// </summary>
        private bool m_CommitFailing;
        private readonly SDGProjectInitialization m_Data;
        private readonly OnCommitDelegate m_OnCommit;
        private readonly SDGProjectInitialization m_OriginalData;
        private readonly bool m_SkipCommitWhenUnchanged;

        public ProjectConfiguration(
            ProjectConfigurationTab initialTab,
            SDGProjectInitialization miniProject, bool skipCommitWhenUnchanged,
            OnCommitDelegate onCommit)
        {
            InitializeComponent();

            switch (initialTab)
            {
            case ProjectConfigurationTab.Database:
                m_TabControl.SelectedTab = m_DatabaseSelectionTab;
                break;
            case ProjectConfigurationTab.Scripts:
                m_TabControl.SelectedTab = m_ScriptsTab;
                break;
            case ProjectConfigurationTab.Options:
                m_TabControl.SelectedTab = m_OptionsTab;
                break;
            }

            m_btnOK.Enabled = false;
            m_ConnectionControl.SQLAuthenticationEvent += OnValidityChanged;
            m_FireInsertTriggersHelp.HelpText =
                Resources.SDG_IH_FireTriggers;
            m_FireDeleteTriggersHelp.HelpText =
                Resources.SDG_IH_FireDeleteTriggers;

            // The clone must be taken before any edit, because OK writes straight into the
            // caller's object; this copy is the only record of the starting state.
            m_OriginalData = (SDGProjectInitialization)miniProject.Clone(); 
            m_Data = miniProject;
            m_OnCommit = onCommit;
            m_SkipCommitWhenUnchanged = skipCommitWhenUnchanged;
            m_ConnectionControl.Initialize(miniProject.DataSource as LiveDatabaseSource);
            InitializeProjectOptions();
        }

        /// <summary>
        /// Returns true only when the dialog ends with OK, after a successful or skipped commit.
        /// Cancel, Escape or the close box return false.
        /// </summary>
        public static bool Show(ProjectConfigurationTab initialTab,
                                SDGProjectInitialization miniProject,
                                bool skipCommitWhenUnchanged,
                                OnCommitDelegate onCommit)
        {
            using (
                ProjectConfiguration projectConfiguration =
                    new ProjectConfiguration(initialTab, miniProject, skipCommitWhenUnchanged, onCommit))
            {
                if (projectConfiguration.ShowDialog(Program.MainForm) == DialogResult.OK)
                {
                    return true;
                }
            }
            return false;
        }

        private void OnValidityChanged(
            object sender, ZalriLio.SQLDataGenerator.UI.Controls.EnabledEventArgs e)
        {
            if (e.IsEnabled)
            {
                m_btnOK.Enabled = true;
            }
            else
            {
                m_btnOK.Enabled = false;
                m_btnCancel.Enabled = true;
            }
        }

        private void m_btnOK_Click(object sender, EventArgs e)
        {
            // These writes happen before the commit decision, so even a failed commit leaves the
            // caller's object holding the dialog's values.
            m_Data.DataSource = m_ConnectionControl.LiveDatabaseSource;
            m_Data.PreScripts = m_PreScripts.Scripts;
            m_Data.PostScripts = m_PostScripts.Scripts;

            SetProjectOptions();

            // With skipping on and nothing changed, the callback is never invoked. Otherwise its
            // result decides. For example, a first failed OK sets the flag, so the second OK calls
            // the callback with true.
            if ((m_SkipCommitWhenUnchanged && m_OriginalData.Equals(m_Data)) ||
                m_OnCommit(m_CommitFailing))
            {
                DialogResult = DialogResult.OK;

                Close();
                return;
            }
            m_CommitFailing = true;
        }

        private void SetProjectOptions()
        {
            m_Data.ProjectOptions.CheckConstraints =
                m_EnforceCheckConstraintsCheckBox.Checked;
            m_Data.ProjectOptions.FireInsertTriggers =
                m_FireInsertTriggersCheckBox.Checked;
            m_Data.ProjectOptions.FireDeleteTriggers = m_FireDeleteTriggersCheckBox.Checked;
            m_Data.ProjectOptions.AutoGeneratePreviews =
                m_AutoGeneratePreviewsCheckBox.Checked;
            // A batch size of 0 means one transaction; otherwise the spinner value, at least 1, is
            // used.
            m_Data.ProjectOptions.BatchSize = m_GenerateOneTransaction.Checked
                                               ? 0
                                               : Convert.ToInt32(m_BatchSize.Value);
        }

        private void m_btnCancel_Click(object sender, EventArgs e)
        {
            DialogResult = DialogResult.Cancel;
            Close();
        }

        private void InitializeProjectOptions()
        {
            m_EnforceCheckConstraintsCheckBox.Checked =
                m_Data.ProjectOptions.CheckConstraints;
            m_FireInsertTriggersCheckBox.Checked =
                m_Data.ProjectOptions.FireInsertTriggers;
            m_FireDeleteTriggersCheckBox.Checked = m_Data.ProjectOptions.FireDeleteTriggers;
            m_AutoGeneratePreviewsCheckBox.Checked =
                m_Data.ProjectOptions.AutoGeneratePreviews;
            // This reverses SetProjectOptions: a stored 5000 selects batches and shows 5000, while
            // 0 or less selects one transaction. Checking a radio button raises the handler that
            // enables or disables the spinner.
            if (m_Data.ProjectOptions.BatchSize > 0)
            {
                m_BatchSize.Value = m_Data.ProjectOptions.BatchSize;
                m_GenerateBatches.Checked = true;
            }
            else
            {
                m_GenerateOneTransaction.Checked = true;
            }

            m_PreScripts.Scripts = m_Data.PreScripts;
            m_PostScripts.Scripts = m_Data.PostScripts;
        }

        private void OnHelpRequested(object sender, HelpEventArgs hlpevent)
        {
            Controller.ShowHelpContents(-1);
        }


        private void OnCheckedBatcheSize(object sender, EventArgs e)
        {
            // This runs on both check and uncheck, so choosing one transaction disables the
            // spinner and its label again.
            m_RowsPerTransactionLabel.Enabled = m_BatchSize.Enabled = m_GenerateBatches.Checked;
        }

        /// <summary>
        /// Receives true after an earlier failed commit from this dialog. Returning true closes the
        /// dialog with OK.
        /// </summary>
        public delegate bool OnCommitDelegate(bool failing);
    }
}
