/*
 * Edits the backup options of a synchronization project. LoadSettings copies a
 * ProjectBackupOptions into the controls, and SaveSettings writes them back, then runs
 * ValidatePaths and returns its verdict. For the EnterpriseOnDemand edition only the folder is
 * kept, shown under a URL label, and every other option is hidden and not saved. Text edits and
 * the naming checkbox start ValidatePaths, which asks the remote validator about the file name and
 * folder off the UI thread, shows any message under the matching box and sets IsValid. A
 * generation counter lets only the newest check update the screen.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using System.Windows.Forms;
using ZalriLio.DalbeBex.Engine;
using ZalriLio.DalbeBex.Engine.Deployment;
using ZalriLio.Shared.SQL.Server;

namespace ZalriLio.SqlServer.SharedGUI.Dialogs.SynchronizationWizard
{
    public partial class BasicBackupControl : UserControl, INotifyPropertyChanged
    {
        private string m_CurrentToolTipForFileName;
        private string m_CurrentToolTipForFolder;            
        private bool m_IsValid;
        private IRemoteFolderBrowserService m_RemoteFolderBrowserService;
        private IRemoteFolderValidator m_RemoteFolderValidator;
        private EngineEdition m_TargetEngineEdition;
        /// <summary>
        /// Raised by each ValidatePaths call; a call whose number is no longer the latest after an
        /// await drops its result.
        /// </summary>
        private int m_ValidationGeneration;

        public BasicBackupControl()
        {
            InitializeComponent();
            m_IHNameFile.HelpText = Properties.HelpText.SyncWizard_Backup_Filename;
            
            // Both error panels use the same orange warning icon; the panels stay hidden until
            // ValidatePaths finds a message.
            m_FolderErrorImage.Image = Images.Helpers.HoneycombImageCache.GetImage(Images.Helpers.HoneycombImage.warning_16x16, Images.Helpers.Hue.Orange);
            m_FileErrorImage.Image = Images.Helpers.HoneycombImageCache.GetImage(Images.Helpers.HoneycombImage.warning_16x16, Images.Helpers.Hue.Orange);
        }

        /// <summary>
        /// Set only at the end of ValidatePaths; the setter raises PropertyChanged only when the
        /// value actually changes, so repeated checks with the same result stay silent.
        /// </summary>
        public bool IsValid
        {
            get { return m_IsValid; }
            set
            {
                if (value != m_IsValid)
                {
                    m_IsValid = value;
                    OnPropertyChanged();
                }
            }
        }

        public BackupProvider BackupProvider { get; set; }

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Must run before SaveSettings or ValidatePaths, because it stores the edition and
        /// validator they use. It completes synchronously and yields true.
        /// </summary>
        public Task<bool> LoadSettings(
            IRemoteFolderValidator remoteFolderValidator, IRemoteFolderBrowserService remoteFolderBrowserService, ProjectBackupOptions projectBackupOptions, EngineEdition targetEngineEdition)
        {
            // Stored first, because assigning the text boxes and checkbox below raises TextChanged
            // or CheckedChanged, which start validation against these fields.
            m_TargetEngineEdition = targetEngineEdition;
            m_RemoteFolderValidator = remoteFolderValidator;
            m_RemoteFolderBrowserService = remoteFolderBrowserService;

            if (m_TargetEngineEdition == EngineEdition.EnterpriseOnDemand)
            {
                m_chkOverwriteIfPresent.Visible = false;
                m_DifferentialBackup.Visible = false;
                m_IHNameFile.Visible = false;
                m_btnBrowse.Visible = false;
                m_chkNameAutomatically.Visible = false;
                m_textFilename.Visible = false;
                m_LabelUrl.Visible = true;
                m_textFolder.Text = projectBackupOptions.Folder;
            }
            else
            {
                m_LabelUrl.Visible = false;
                m_btnBrowse.Enabled = m_RemoteFolderBrowserService.CanBrowseRemoteFolders; 
                m_chkNameAutomatically.Checked = projectBackupOptions.NameFileAutomatically;
                // Called by hand because setting Checked to the value it already has raises no
                // CheckedChanged, which would leave the file name box's enabled state out of sync.
                m_chkNameAutomatically_CheckedChanged(this, EventArgs.Empty);
                m_chkOverwriteIfPresent.Checked = projectBackupOptions.OverwriteIfExists;
                m_textFilename.Text = projectBackupOptions.Filename;
                m_textFolder.Text = projectBackupOptions.Folder;
                m_DifferentialBackup.Checked = projectBackupOptions.TypeOfBackup == TypeOfBackup.Differential;

                if (remoteFolderBrowserService.CanBrowseRemoteFolders)
                {
                    m_ToolTip.SetToolTip(m_btnBrowse, "Browse for the backup folder");
                }
                else
                {
                    m_ToolTip.SetToolTip(m_btnBrowse, "Folder browsing is not available for non-live targets (scripts folders, snapshots etc) or Azure targets.");
                }
            }
            return Task.FromResult<bool>(true);
        }

        /// <summary>
        /// Marks backup as enabled and copies the folder; for EnterpriseOnDemand it returns true
        /// with no check. Otherwise it copies the other options too and returns the result of a
        /// fresh ValidatePaths.
        /// </summary>
        public async Task<bool> SaveSettings(ProjectBackupOptions projectBackupOptions)
        {
            projectBackupOptions.BackupEnabled = true;
            projectBackupOptions.Folder = m_textFolder.Text;

            if (m_TargetEngineEdition == EngineEdition.EnterpriseOnDemand)
                return true;

            projectBackupOptions.NameFileAutomatically = m_chkNameAutomatically.Checked;
            projectBackupOptions.OverwriteIfExists = m_chkOverwriteIfPresent.Checked;
            projectBackupOptions.TypeOfBackup = m_DifferentialBackup.Checked ? TypeOfBackup.Differential : TypeOfBackup.Full;
            // With automatic naming, the Filename already in the options is left as it was.
            if (!projectBackupOptions.NameFileAutomatically)
            {
                projectBackupOptions.Filename = m_textFilename.Text;
            }

            await ValidatePaths();
            return IsValid;
        }

        public async Task ValidatePaths()
        {
            // Example: typing two characters starts calls numbered 1 and 2; when call 1 resumes,
            // the counter reads 2, so call 1 returns without touching the controls.
            var generation = ++m_ValidationGeneration;
            var valid = true;

            if (m_TargetEngineEdition == EngineEdition.EnterpriseOnDemand)
            {
                m_CurrentToolTipForFolder = string.IsNullOrWhiteSpace(m_textFolder.Text) ? "Enter a URL to continue" : null;
                m_CurrentToolTipForFileName = null;
            }
            else
            {
                if (m_chkNameAutomatically.Checked)
                {
                    m_CurrentToolTipForFileName = null;
                    SetBackGroundColorOfTextFileName(true);
                }
                else
                {
                    // The null-conditional call yields null when no validator was given, which
                    // counts as a valid name.
                    var fileNameMessage = await Task.Run(() => m_RemoteFolderValidator?.ValidateFilename(m_textFilename.Text, BackupProvider));
                    
                    // The control may be disposed, or have no handle, by the time the check
                    // finishes, and its controls must not be touched then. A newer check
                    // supersedes this one.
                    if (IsDisposed || !IsHandleCreated || generation != m_ValidationGeneration)
                        return;
                    m_CurrentToolTipForFileName = fileNameMessage;
                    
                    if (m_CurrentToolTipForFileName != null)
                    {
                        valid = false;
                        SetBackGroundColorOfTextFileName(false);
                    }
                    else
                    {
                        SetBackGroundColorOfTextFileName(true);
                    }
                }
                // Checked even when the file name failed, so both messages can show at once.
                var folderMessage = await Task.Run(() => m_RemoteFolderValidator?.ValidateFolder(m_textFolder.Text, BackupProvider));
                if (generation != m_ValidationGeneration)
                    return;
                m_CurrentToolTipForFolder = folderMessage;
            }

            // The EnterpriseOnDemand branch reaches here without awaiting; there, only an empty or
            // blank URL produces an error.
            if (IsDisposed || !IsHandleCreated)
                return;
            
            if (m_CurrentToolTipForFolder != null)
            {
                valid = false;
            }

            SetBackGroundColorOfTextFolder(string.IsNullOrEmpty(m_CurrentToolTipForFolder));
            
            // set the labels appropriately
            m_FolderError.Text = m_CurrentToolTipForFolder ?? "";
            m_FolderErrorPanel.Visible = !string.IsNullOrEmpty(m_CurrentToolTipForFolder);
            
            m_FileNameError.Text = m_CurrentToolTipForFileName ?? "";
            m_FileErrorPanel.Visible = !string.IsNullOrEmpty(m_CurrentToolTipForFileName);
            IsValid = valid;
        }

        protected virtual void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        /// <summary>
        /// Shared TextChanged handler for both text boxes. The returned task is not awaited, so the
        /// handler returns at the first await and the rest resumes later on the UI thread.
        /// </summary>
        private void Validate(object sender, EventArgs e)
        {
            ValidatePaths();
        }

        private void SetBackGroundColorOfTextFolder(bool isValid)
        {
            // Pink marks an invalid value; SystemColors.Window restores the normal background.
            m_textFolder.BackColor = !isValid ? Color.Pink : SystemColors.Window;
        }

        private void SetBackGroundColorOfTextFileName(bool isValid)
        {
            m_textFilename.BackColor = !isValid ? Color.Pink : SystemColors.Window;
        }

        /// <summary>
        /// Disables the file name box while automatic naming is on, clears its pink at once, and
        /// revalidates.
        /// </summary>
        private void m_chkNameAutomatically_CheckedChanged(object sender, EventArgs e)
        {
            m_textFilename.Enabled = !m_chkNameAutomatically.Checked;
            if (m_chkNameAutomatically.Checked)
                SetBackGroundColorOfTextFileName(true);
            Validate(this, EventArgs.Empty);
        }

        /// <summary>
        /// Does nothing unless a browse service exists and allows browsing. The dialog starts at
        /// the current folder text; accepting it changes the text, which triggers validation
        /// through TextChanged.
        /// </summary>
        private void m_btnBrowse_Click(object sender, EventArgs e)
        {
            if (m_RemoteFolderBrowserService != null && m_RemoteFolderBrowserService.CanBrowseRemoteFolders)
            {
                using (var dialog = new RemoteFolderBrowser(m_RemoteFolderBrowserService))
                {
                    dialog.Path = m_textFolder.Text;
                    if (dialog.ShowDialog(this) == DialogResult.OK)
                        m_textFolder.Text = dialog.Path;
                }
            }
        }
    }

}
