/*
 * Runs a modal dialog that lists comparison project files from a chosen folder in a grid, and lets
 * the user compare, edit, clone, deploy or create a project. The folder comes from the browse box
 * or a folder chooser and goes through the Directory property into the grid and the saved options.
 * The find box sets the grid's filter phrase and keeps the selected file selected when the grid
 * still accepts it. Grid events (refresh starting, refresh completed, spin started, row navigated)
 * drive GridReloadFiles, GridStateChanged and RefreshButtons, which enable buttons and menu items
 * from the selected project's state, the licence and the data sources. Focus flags for the two
 * boxes decide whether arrow, Home and End keys go to the grid and whether Enter triggers the
 * compare button, and folder and filter histories are written back to the saved application
 * options as they change.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using DevExpress.Utils;
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Controls;
using ZalriLio.DalbeBex.Engine;
using ZalriLio.DalbeBex.Engine.ReadFromFolder;
using ZalriLio.Shared.Controls.Help;
using ZalriLio.Shared.SQL;
using ZalriLio.Shared.ComparisonInterfaces.Deployment;
using ZalriLio.SQLToolsUI.ApplicationHandling;
using ZalriLio.SQLToolsUI.Common;
using ZalriLio.SQLToolsUI.Projects;

namespace ZalriLio.SQLToolsUI.ProjectChooser
{
    /// <summary>
    /// Modal dialog for choosing comparison projects.
    /// </summary>
    public class ProjectChooserForm : BaseForm
    {
        /// <summary>
        /// The glyph the designer puts on the find box's first button, shown while the box has
        /// focus or a filter is set; m_PlainFindBackground is the magnifier glyph shown otherwise.
        /// </summary>
        private readonly Image m_NormalFindBackground;
        private readonly Image m_PlainFindBackground;
        /// <summary>
        /// The warning state SetFindBoxBackColor last applied, so it repaints only when that state
        /// flips.
        /// </summary>
        private bool m_UseWarningBackColor;
        /// <summary>
        /// True while the find box or the browse box has focus; ProcessCmdKey then leaves Up, Down,
        /// Home and End to the box instead of the grid, and the Enter handlers clear AcceptButton.
        /// </summary>
        private bool m_FindBoxActive;
        private bool m_BrowseBoxActive;
        private ContextMenuStrip m_BrowseBoxContextMenuStrip;
        private ToolStripMenuItem m_BrowseBoxOpenMenuItem;
        private ToolStripMenuItem m_DeployNowMenuItem;
        private ToolStripMenuItem m_BrowseBoxEditMenuItem;
        private ToolStripMenuItem m_BrowseBoxOpenInExplorerMenuItem;
        private ToolStripMenuItem m_CreateCloneMenuItem;
        private ToolStripMenuItem m_BrowseBoxPartnerMenuItem;
        private IContainer components;
        private PanelControl m_BottomPanel;
        private PanelControl m_GridPanel;
        private SimpleButton m_EditButton;
        private SimpleButton m_NewButton;
        private DefaultToolTipController m_ToolTipController;
        private SimpleButton m_CompareButton;
        private SimpleButton m_CloseButton;
        private ProjectGridControl m_ProjectGrid;
        private Timer m_BrowseBoxTimer;
        private PanelControl m_BrowsePanel;
        private MRUEdit m_BrowseBox;
        private SimpleButton m_ChangeFolderButton;
        private PanelControl m_FindPanel;
        private MRUEdit m_FindTextBox;
        private PanelControl m_TopPanel;
        private CheckBox m_RadioShowOnStartup;
        private LabelControl m_BrowseLabel;
        private LabelControl m_FindLabel;
        private TableLayoutPanel tableLayoutPanel1;
        private SimpleButton m_DeployButton;
        /// <summary>
        /// Starts true so that the constructor's UpdateFindBoxBackground(false) call really
        /// switches the find button to the plain glyph.
        /// </summary>
        private bool m_NormalFindBox = true;
        private readonly Color m_UseWarningColor = Color.Pink;
        private readonly Color m_UseNormalColor = SystemColors.Window;

        /// <summary>
        /// Initializes a new instance of the <see cref="ProjectChooserForm" /> class.
        /// </summary>
        public ProjectChooserForm()
        {
            InitializeComponent();
            ApplyResources();

            // Spin-started and refresh-completed both funnel into GridStateChanged, so the buttons
            // and the find box follow the grid's loading state.
            m_ProjectGrid.AddSpinStartedHandler(GridStateChanged);
            m_ProjectGrid.AddRefreshCompletedHandler(GridStateChanged);
            m_ProjectGrid.BackColor = SystemColors.Window;
            // The folder list is rebuilt in a fixed order: the default project directory, then
            // each saved history folder that still exists, then the folder of the most recent
            // project; paths are normalised with Path.GetFullPath first so Items.Contains keeps
            // out duplicates.
            m_BrowseBox.Properties.Items.Clear();
            m_BrowseBox.Properties.Items.Add(ApplicationOptions.DefaultProjectDirectory);
            foreach (string path in ApplicationConfiguration.SavedApplicationOptions.ProjectDirectoryHistory)
            {
                // A saved path that Path.GetFullPath rejects as malformed is skipped silently so a
                // bad history entry cannot stop the dialog from opening.
                try
                {
                    string fullPath = Path.GetFullPath(path);
                    if (System.IO.Directory.Exists(fullPath) && !m_BrowseBox.Properties.Items.Contains(fullPath))
                        m_BrowseBox.Properties.Items.Add(fullPath);
                }
                catch (ArgumentException)
                {
                }
                catch (NotSupportedException)
                {
                }
            }
            // Only the first recent-project entry is used; an empty list or an empty first name
            // adds nothing.
            string[] mruProjects = ApplicationConfiguration.RecentProjectsList.GetMRUFileNamesEx();
            if ((mruProjects.Length > 0) && !string.IsNullOrEmpty(mruProjects[0]))
            {
                try
                {
                    string directoryName = Path.GetDirectoryName(Path.GetFullPath(mruProjects[0]));
                    if (System.IO.Directory.Exists(directoryName) && !m_BrowseBox.Properties.Items.Contains(directoryName))
                        m_BrowseBox.Properties.Items.Add(directoryName);
                }
                catch (ArgumentException)
                {
                }
                catch (NotSupportedException)
                {
                }
            }

            m_FindTextBox.Properties.Items.Clear();
            foreach (string item in ApplicationConfiguration.SavedApplicationOptions.ProjectFindHistory)
            {
                m_FindTextBox.Properties.Items.Add(item);
            }
            // Attached before UpdateFilter, so on each buffered value change the history is saved
            // first and the filter is applied second.
            m_FindTextBox.EditValueChanged += SaveFindHistory;

            // Passing false enables the drop-down button only when some saved filter history
            // exists.
            UpdateFindBoxButton(false);

            // The designer glyph has to be captured here, before UpdateFindBoxBackground replaces
            // it with the plain glyph.
            m_NormalFindBackground = m_FindTextBox.Properties.Buttons[0].Image;
            m_PlainFindBackground = ApplicationConfiguration.ImageRepository.Mag8x8;

            UpdateFindBoxBackground(false);

            SetUpBrowseBoxContextMenu();

            m_FindTextBox.EditValueChanged += UpdateFilter;
            m_FindTextBox.SelectedIndexChanged += UpdateFilter;
            m_FindTextBox.Enter += FindBoxActivated;
            m_FindTextBox.Leave += FindBoxDeactivated;
            m_FindTextBox.ButtonPressed += m_FindTextBox_ButtonPressed;

            m_CompareButton.ImageAlignment = HorzAlignment.Near;
            m_CompareButton.Image = ApplicationConfiguration.ImageRepository.CompareArrowButton;
            // Compare is the default Enter action; the find box and the browse box clear it while
            // they have focus and restore it when they lose focus.
            AcceptButton = m_CompareButton;

            m_RadioShowOnStartup.Checked = ApplicationConfiguration.SavedApplicationOptions.ShowProjectChooserAtStartup;
            m_RadioShowOnStartup.CheckedChanged += m_RadioShowOnStartup_CheckedChanged;
            m_NewButton.Image = ApplicationConfiguration.ImageRepository.NewDocument;
            // The KeyCode mask ignores modifiers, so Down, Alt+Down or Ctrl+Down all open the
            // closed folder list and mark the key handled.
            m_BrowseBox.KeyDown += delegate(object sender, KeyEventArgs e)
            {
                if ((e.KeyData & Keys.KeyCode) == Keys.Down && !m_BrowseBox.IsPopupOpen)
                {
                    m_BrowseBox.ShowPopup();
                    e.Handled = true;
                }
            };
        }

        /// <summary>
        /// Replaces the designer's text and tooltips with localized strings; it runs right after
        /// InitializeComponent so these values win over the resource file's.
        /// </summary>
        private void ApplyResources()
        {
            m_FindLabel.Text = ProjectChooserResources.GetFilterLabelText();
            m_BrowseLabel.Text = ProjectChooserResources.GetLookInLabelText();
            m_NewButton.Text = ProjectChooserResources.GetNewButtonText();
            m_EditButton.Text = ProjectChooserResources.GetEditButtonText();
            m_DeployButton.Text = ProjectChooserResources.GetDeployNowButtonText();
            m_CompareButton.Text = ProjectChooserResources.GetCompareNowButtonText();
            m_CloseButton.Text = ProjectChooserResources.GetCloseButtonText();
            m_RadioShowOnStartup.Text = ProjectChooserResources.GetShowOnStartupCheckBoxText();

            Text = ProjectChooserResources.GetProjectChooserFormTitle();

            m_ChangeFolderButton.ToolTip = ProjectChooserResources.BROWSEFOLDER_TOOLTIP;
            m_FindTextBox.ToolTip = ProjectChooserResources.GetFindTextBoxTooltip();
            m_CompareButton.ToolTip = ProjectChooserResources.GetCompareButtonTooltip();
            m_CloseButton.ToolTip = ProjectChooserResources.GetCloseButtonTooltip();
            m_EditButton.ToolTip = ProjectChooserResources.GetEditButtonTooltip();
            m_NewButton.ToolTip = ProjectChooserResources.GetNewButtonTooltip();
        }

        /// <summary>
        /// Setting Directory points the grid at the saved folder, which also clears the filter and
        /// selects the first row; the AddingMRUItem handler is attached only after the initial
        /// folder has been put into the list and the box.
        /// </summary>
        private void FormLoad(object sender, EventArgs e)
        {
            Directory = ApplicationConfiguration.SavedApplicationOptions.ProjectDirectory;
            m_BrowseBox.Properties.Items.Add(Directory);
            m_BrowseBox.EditValue = Directory;
            m_BrowseBox.AddingMRUItem += OnAddingDirectoryToRecentHistory;
            m_ProjectGrid.Focus();
        }

        /// <summary>
        /// Each time the dialog gains focus the file list is reloaded and the buttons are
        /// recomputed for the current selection.
        /// </summary>
        private void FormActivated(object sender, EventArgs e)
        {
            RefreshFiles();
            RefreshButtons(m_ProjectGrid, new EventArgs());
        }

        /// <summary>
        /// F5 reloads the files; Up and Down go to the grid only when neither box has focus; Home
        /// and End select the first or last row under the same condition; Ctrl or Alt with F or B
        /// focus the find or browse box and still pass the key on to the base handling.
        /// </summary>
        protected override bool ProcessCmdKey(ref System.Windows.Forms.Message msg, Keys keyData)
        {
            if (keyData == Keys.F5)
            {
                RefreshFiles();
                return true;
            }

            if (keyData == Keys.Down || keyData == Keys.Up)
            {
                if (!m_BrowseBoxActive && !m_FindBoxActive)
                    return m_ProjectGrid.HandleNavigationKey(ref msg, keyData);
            }
            else
            {
                if ((keyData & Keys.KeyCode) == Keys.Return)
                {
                    // Enter is always consumed here; InvokeButton gets the result of
                    // ActiveControlIsButton and the current AcceptButton, which is null while
                    // either box has focus.
                    NativeUtils.InvokeButton(NativeUtils.ActiveControlIsButton(Controls), AcceptButton);
                    return true;
                }
                if (!m_BrowseBoxActive && !m_FindBoxActive && keyData == Keys.Home)
                {
                    m_ProjectGrid.SelectFirstRow();
                    return true;
                }
                if (!m_BrowseBoxActive && !m_FindBoxActive && keyData == Keys.End)
                {
                    m_ProjectGrid.SelectLastRow();
                    return true;
                }
                // Focus moves but the method does not return true, so base.ProcessCmdKey still
                // sees the key.
                if (keyData == (Keys.F | Keys.Control) || keyData == (Keys.F | Keys.Alt))
                {
                    m_FindTextBox.Focus();
                }
                else if (keyData == (Keys.B | Keys.Control) || keyData == (Keys.B | Keys.Alt))
                {
                    m_BrowseBox.Focus();
                }
            }
            return base.ProcessCmdKey(ref msg, keyData);
        }

        private void FormHelpRequested(object sender, HelpEventArgs e)
        {
            // Opens the comparison projects help topic and marks the request handled so no other
            // help is shown.
            HelpSystem.ShowHelp(this, (long)ApplicationConfiguration.Help.ComparisonProjects);
            e.Handled = true;
        }

        /// <summary>
        /// Builds the grid's right-click menu; Compare Now and Edit reuse the button handlers.
        /// Deploy Now is removed when there are no deploy settings, and the partner program entry
        /// with its separator is appended only when the partner program is valid.
        /// </summary>
        private void SetUpBrowseBoxContextMenu()
        {
            m_BrowseBoxContextMenuStrip = new ContextMenuStrip();
            m_BrowseBoxContextMenuStrip.RenderMode = ToolStripRenderMode.System;
            m_BrowseBoxOpenMenuItem = new ToolStripMenuItem(ProjectChooserResources.GetCompareNowMenuItemText(), null, CompareButtonClick);
            m_DeployNowMenuItem = new ToolStripMenuItem(ProjectChooserResources.GetDeployNowMenuItemText(), null, DeployNowMenuItemClick);
            m_BrowseBoxEditMenuItem = new ToolStripMenuItem(ProjectChooserResources.GetEditMenuItemText(), null, EditButtonClick);
            m_CreateCloneMenuItem = new ToolStripMenuItem(ProjectChooserResources.GetCreateCloneMenuItemText(), null, CreateCloneMenuItemClick);
            m_BrowseBoxOpenInExplorerMenuItem = new ToolStripMenuItem(ProjectChooserResources.GetLocateOnDiskMenuItemText(), null, OpenInExplorerMenuItemClick);
            m_BrowseBoxContextMenuStrip.Items.AddRange(new ToolStripItem[]
            {
                m_BrowseBoxOpenMenuItem,
                m_DeployNowMenuItem,
                m_BrowseBoxEditMenuItem,
                new ToolStripSeparator(),
                m_CreateCloneMenuItem,
                m_BrowseBoxOpenInExplorerMenuItem
            });

            if (ApplicationConfiguration.DeployNowSettings == null)
            {
                m_BrowseBoxContextMenuStrip.Items.Remove(m_DeployNowMenuItem);
            }

            if (ApplicationConfiguration.SavedApplicationOptions.IsPartnerProgramValid)
            {
                m_BrowseBoxPartnerMenuItem = new ToolStripMenuItem(
                    string.Format(ProjectChooserResources.GetLaunchPartnerProgram(), ApplicationConfiguration.PartnerProgram.DescriptiveName), null,
                                                                   BrowseBoxPartnerMenuItemClick);
                m_BrowseBoxContextMenuStrip.Items.AddRange(new ToolStripItem[] { new ToolStripSeparator(), m_BrowseBoxPartnerMenuItem });
            }
            // The menu is attached to the grid, so its items always act on the grid's selected
            // project.
            m_BrowseBoxContextMenuStrip.Opening += BrowseBoxContextMenuStripOpening;
            m_ProjectGrid.ContextMenuStrip = m_BrowseBoxContextMenuStrip;
        }

        private void BrowseBoxContextMenuStripOpening(object sender, CancelEventArgs e)
        {
            // With no selected project the menu does not open at all.
            if (m_ProjectGrid.SelectedProject == null)
            {
                e.Cancel = true;
                return;
            }

            ProjectItem projectItem = m_ProjectGrid.SelectedProject;
            if (projectItem != null)
            {
                // Edit and Clone need a project in the OK state; Compare and Deploy are chained on
                // Edit's flag, so any other state disables all four, while Locate on Disk and the
                // partner entry keep their state.
                m_CreateCloneMenuItem.Enabled = m_BrowseBoxEditMenuItem.Enabled = projectItem.ProjectState == ProjectState.OK;
                m_BrowseBoxOpenMenuItem.Enabled = m_BrowseBoxEditMenuItem.Enabled && CanCompare(projectItem);
                m_DeployNowMenuItem.Enabled = m_BrowseBoxEditMenuItem.Enabled && CanDeployNowNotAlreadyOpen(projectItem) && CanDeployNow(projectItem);
            }
        }

        /// <summary>
        /// Runs on spin start and refresh completion. The find box is disabled with both its
        /// buttons hidden while the grid is invalid, spinning or holds zero items; New needs an
        /// existing folder and a ready, non-spinning grid.
        /// </summary>
        private void GridStateChanged(object sender, EventArgs e)
        {
            RefreshButtons(sender, e);
            if (!m_ProjectGrid.IsValid || m_ProjectGrid.IsSpinning || m_ProjectGrid.Binding.AllItems.Count <= 0)
            {
                m_FindTextBox.Properties.Buttons[0].Visible = false;
                m_FindTextBox.Properties.Buttons[1].Visible = false;
                m_FindTextBox.Enabled = false;
            }
            else
            {
                m_FindTextBox.Enabled = true;
                m_FindTextBox.Properties.Buttons[0].Visible = true;
                m_FindTextBox.Properties.Buttons[1].Visible = true;
            }

            if (!System.IO.Directory.Exists(m_ProjectGrid.Directory) || !m_ProjectGrid.IsValid || m_ProjectGrid.IsSpinning)
            {
                m_NewButton.Enabled = false;
                return;
            }
            m_NewButton.Enabled = true;
        }

        /// <summary>
        /// Returns true only when the project loaded in the OK state, both data sources have valid
        /// painters, the licence covers both sources and each folder data source passes
        /// IsScriptFolderValid; a non-professional licence fails if either source needs
        /// professional, and the message, severity and shadow outputs are ignored.
        /// </summary>
        private static bool CanCompare(ProjectItem projectItem)
        {
            if (projectItem == null)
                return false;

            // check that the project is loadable
            if (projectItem.ProjectState != ProjectState.OK || !projectItem.ValidPainterForDataSource1() || !projectItem.ValidPainterForDataSource2())
                return false;

            // check that the licence covers the data sources of the project
            if (!ApplicationConfiguration.Licensing.IsProfessional() &&
                (ApplicationConfiguration.Licensing.RequiresProfessional(projectItem.Project.DataSource1) ||
                 ApplicationConfiguration.Licensing.RequiresProfessional(projectItem.Project.DataSource2)))
                return false;

            // check for a script folder that is not valid
            string message;
            WarningSeverity severity;
            bool shadowDll;
            FolderDataSource source1 = projectItem.Project.DataSource1 as FolderDataSource;
            if(source1 != null && !ApplicationConfiguration.ComponentSettings.IsScriptFolderValid(source1.Path, out message, out severity, out shadowDll))
                return false;

            // check for a script folder that is not valid
            FolderDataSource source2 = projectItem.Project.DataSource2 as FolderDataSource;
            if(source2 != null && !ApplicationConfiguration.ComponentSettings.IsScriptFolderValid(source2.Path, out message, out severity, out shadowDll))
                return false;

            return true;
        }

        /// <summary>
        /// Adds one rule to CanCompare: the target must be a live database. The target follows
        /// Direction: From1To2 deploys into DataSource2, any other direction into DataSource1, so a
        /// project syncing 2 to 1 whose DataSource1 is a live database passes.
        /// </summary>
        private static bool CanDeployNow(ProjectItem projectItem)
        {
            // Needs to be able to compare first
            if (projectItem == null)
                return false;

            if (!CanCompare(projectItem))
                return false;

            // Needs to have db as target
            IDataSource ds = (UISyncDirection.From1To2 == projectItem.Project.Direction) ? projectItem.Project.DataSource2 : projectItem.Project.DataSource1;
            if (! (ds is LiveDatabaseSource))
                return false;

            return true;
        }

        /// <summary>
        /// Decides whether the Deploy button is visible: false when there is no project, no deploy
        /// settings or HasDeployNowEnabled returns false; RefreshButtons uses CanDeployNow
        /// separately for enabling.
        /// </summary>
        private static bool CanDeployNowNotAlreadyOpen(ProjectItem projectItem)
        {
            if (projectItem == null)
                return false;

            if (projectItem.Project == null)
                return false;

            if (ApplicationConfiguration.DeployNowSettings == null)
                return false;

            return (ApplicationConfiguration.DeployNowSettings.HasDeployNowEnabled(projectItem.Project));
        }

        /// <summary>
        /// Reloads the project files and updates the buttons.
        /// </summary>
        public void RefreshFiles()
        {
            // Buttons are refreshed right after the reload call and again through the grid's
            // handlers as loading goes on.
            m_ProjectGrid.ReloadFiles(1);
            RefreshButtons(m_ProjectGrid, new EventArgs());
        }

        /// <summary>
        /// Runs as the grid's refresh-starting handler; it sets New from the folder and grid state
        /// and refreshes the browse box's warning colour and tooltip for the current Directory.
        /// </summary>
        private void GridReloadFiles(object sender, EventArgs e)
        {
            if (System.IO.Directory.Exists(m_ProjectGrid.Directory) && m_ProjectGrid.IsValid && !m_ProjectGrid.IsSpinning)
            {
                m_NewButton.Enabled = true;
            }
            else
            {
                m_NewButton.Enabled = false;
            }
            UpdateBrowseBoxButton(Directory);
        }

        private void RefreshButtons(object sender, EventArgs e)
        {
            // Layout is suspended for the updates and resumed in finally, so the early returns
            // still resume it.
            try
            {
                SuspendLayout();

                ProjectItem projectItem = m_ProjectGrid.SelectedProject;
                // No selection, a spinning grid, a non-OK state or a null project all hide Deploy
                // and disable Compare and Edit.
                if ((projectItem == null) || m_ProjectGrid.IsSpinning)
                {
                    m_DeployButton.Visible = m_CompareButton.Enabled = m_EditButton.Enabled = false;
                    return;
                }

                if ((projectItem.ProjectState != ProjectState.OK) || (projectItem.Project == null))
                {
                    m_DeployButton.Visible = m_CompareButton.Enabled = m_EditButton.Enabled = false;
                    return;
                }

                // Otherwise Edit is always enabled, Compare follows CanCompare and its arrow image
                // follows the sync direction: right for From1To2, left for anything else.
                m_CompareButton.Enabled = CanCompare(projectItem);
                m_CompareButton.Image = (projectItem.Project.Direction == UISyncDirection.From1To2
                    ? ApplicationConfiguration.ImageRepository.RightArrow16
                    : ApplicationConfiguration.ImageRepository.LeftArrow16);

                m_EditButton.Enabled = true;
                m_DeployButton.Visible = CanDeployNowNotAlreadyOpen(projectItem);
                m_DeployButton.Enabled = CanDeployNow(projectItem);
            }
            finally
            {
                ResumeLayout();
            }
        }

        private void m_RadioShowOnStartup_CheckedChanged(object sender, EventArgs e)
        {
            ApplicationConfiguration.SavedApplicationOptions.ShowProjectChooserAtStartup = m_RadioShowOnStartup.Checked;
        }

        /// <summary>
        /// The chooser closes with OK only when the new-project flow returns OK; a cancelled flow
        /// leaves the chooser open.
        /// </summary>
        private void m_NewButton_Click(object sender, EventArgs e)
        {
            if (AppCommands.RecoverWithNewProject() == DialogResult.OK)
            {
                DialogResult = DialogResult.OK;
                Close();
            }
        }

        /// <summary>
        /// The partner program gets a clone of the selected project, or null when no file is
        /// selected.
        /// </summary>
        private void BrowseBoxPartnerMenuItemClick(object sender, EventArgs e)
        {
            Projects.IProject partnerProject = null;
            if (m_ProjectGrid.SelectedFilename != null)
                partnerProject = ApplicationConfiguration.ProjectUtilities.Clone(m_ProjectGrid.SelectedProject.Project);
            AppCommands.LaunchPartnerProgram(partnerProject);
        }

        /// <summary>
        /// The clone is released from the file lock and its FileName cleared, so the edited copy no
        /// longer carries the selected file's name; the chooser closes only if editing returns OK.
        /// </summary>
        private void CreateCloneMenuItemClick(object sender, EventArgs e)
        {
            if (m_ProjectGrid.SelectedFilename != null)
            {
                Projects.IProject project = ApplicationConfiguration.ProjectUtilities.Clone(m_ProjectGrid.SelectedProject.Project);
                AppCommands.ProjectFileLocks.GetInstance().ReleaseProjectFile(project);
                project.FileName = string.Empty;
                if (AppCommands.OpenProjectForEditing(project) == DialogResult.OK)
                {
                    DialogResult = DialogResult.OK;
                    Close();
                }
            }
        }

        /// <summary>
        /// Shared by the Edit button, the Edit menu item and the grid's open request. A clone of
        /// the selected project is locked and opened for editing, and an OK result closes the
        /// chooser with OK.
        /// </summary>
        private void EditButtonClick(object sender, EventArgs e)
        {
            if (m_ProjectGrid.SelectedFilename != null)
            {
                Projects.IProject project = ApplicationConfiguration.ProjectUtilities.Clone(m_ProjectGrid.SelectedProject.Project);
                AppCommands.ProjectFileLocks.GetInstance().LockProjectFile(project);
                if(AppCommands.OpenProjectForEditing(project) == DialogResult.OK)
                {
                    DialogResult = DialogResult.OK;
                    Close();
                }
            }
        }

        /// <summary>
        /// Shared by the Deploy button and the Deploy Now menu item; the deploy dialog is owned by
        /// this form and the chooser stays open afterwards.
        /// </summary>
        private void DeployNowMenuItemClick(object sender, EventArgs e)
        {
            ProjectItem projectItem = m_ProjectGrid.SelectedProject;
            if (projectItem == null)
                return;

            Projects.IProject project = projectItem.Project;
            if (project == null)
                return;

            DeployDialog.DeployDialog.Show(this, project, false);
        }

        /// <summary>
        /// Shared by the Compare button, the Compare Now menu item and Enter. The steps run in
        /// order: prompt to save the open project (Cancel stops here), close it without a prompt,
        /// then compare with the current CanCompare result; only an OK result closes the chooser.
        /// </summary>
        private void CompareButtonClick(object sender, EventArgs e)
        {
            ProjectItem projectItem = m_ProjectGrid.SelectedProject;
            if (projectItem == null)
                return;

            Projects.IProject project = projectItem.Project;
            if (project == null)
                return;

            if (AppCommands.PromptSaveProject() == DialogResult.Cancel)
            {
                return;
            }

            object compareNow = null;
            AppCommands.ExecuteCommand("CloseProjectNoPrompt", ref compareNow);
            DialogResult dialogResult = AppCommands.CompareProject(project, CanCompare(projectItem));
            if (dialogResult == DialogResult.OK)
            {
                DialogResult = DialogResult.OK;
                Close();
            }
        }

        /// <summary>
        /// Starts Explorer in a new window with the project file selected; the quotes keep a path
        /// with spaces as one argument.
        /// </summary>
        private void OpenInExplorerMenuItemClick(object sender, EventArgs e)
        {
            ProjectItem data = m_ProjectGrid.SelectedProject;
            if (data == null)
                return;

            Process.Start("explorer", string.Format("/n,/select,\"{0}\"", data.Filename));
        }

        /// <summary>
        /// Enables the drop-down button (index 1) when history exists or alwaysEnable is set, and
        /// writes the property only when it changes.
        /// </summary>
        private void UpdateFindBoxButton(bool alwaysEnable)
        {
            bool buttonOn;
            if (m_FindTextBox.Properties.Items.Count > 0 || alwaysEnable)
            {
                buttonOn = true;
            }
            else
            {
                buttonOn = false;
            }
            if (buttonOn != m_FindTextBox.Properties.Buttons[1].Enabled)
                m_FindTextBox.Properties.Buttons[1].Enabled = buttonOn;
        }

        /// <summary>
        /// Swaps the glyph on the find box's first button, and does nothing when the requested
        /// state is already shown.
        /// </summary>
        private void UpdateFindBoxBackground(bool normalFindBox)
        {
            if (normalFindBox == m_NormalFindBox)
            {
                return;
            }
            m_NormalFindBox = normalFindBox;
            if (normalFindBox)
            {
                m_FindTextBox.Properties.Buttons[0].Image = m_NormalFindBackground;
            }
            else
            {
                m_FindTextBox.Properties.Buttons[0].Image = m_PlainFindBackground;
            }
        }

        /// <summary>
        /// Colours the find box and all its buttons pink for a warning and back to the window
        /// colour otherwise. The text selection and popup state are captured before the repaint and
        /// restored after it.
        /// </summary>
        private void SetFindBoxBackColor(bool isWarning)
        {
            if (isWarning == m_UseWarningBackColor)
                return;

            // Remember selections
            int selectionStart = m_FindTextBox.SelectionStart;
            int selectionLength = m_FindTextBox.SelectionLength;
            
            // Update colours
            bool popupIsOpen = m_FindTextBox.IsPopupOpen;
            if (isWarning)
            {
                m_FindTextBox.Properties.Appearance.BackColor = m_UseWarningColor;
                foreach (EditorButton button in m_FindTextBox.Properties.Buttons)
                    button.Appearance.BackColor = m_UseWarningColor;
            }
            else
            {
                m_FindTextBox.Properties.Appearance.BackColor = m_UseNormalColor;
                foreach (EditorButton button in m_FindTextBox.Properties.Buttons)
                    button.Appearance.BackColor = m_UseNormalColor;
            }
            m_FindTextBox.Invalidate(true);
            m_FindTextBox.Refresh();

            // Restore selection
            m_FindTextBox.SelectionStart = selectionStart;
            m_FindTextBox.SelectionLength = selectionLength;
            
            // Restore popup state
            if (popupIsOpen)
                m_FindTextBox.ShowPopup();

            // Recorded last, so the early return compares against the colour actually applied.
            m_UseWarningBackColor = isWarning;
        }

        /// <summary>
        /// Remembers the selected file, applies the box text as the filter, then reselects that
        /// file; if the grid rejects it with ArgumentException, the first row is selected instead.
        /// </summary>
        private void UpdateFilter(object sender, EventArgs e)
        {
            string selectedFilename = m_ProjectGrid.SelectedFilename;
            m_ProjectGrid.FilterPhrase = m_FindTextBox.Text;
            try
            {
                m_ProjectGrid.SelectedFilename = selectedFilename;
            }
            catch (ArgumentException)
            {
                m_ProjectGrid.SelectFirstRow();
            }

            // Warning only when a filter is set and no rows match: the filter "abc" with zero
            // matching rows turns pink, and an empty filter never warns.
            SetFindBoxBackColor(!string.IsNullOrEmpty(m_ProjectGrid.FilterPhrase) && !(m_ProjectGrid.Binding.Count > 0));
        }

        /// <summary>
        /// Only button 0, the clear glyph, is handled here; index 1 is the drop-down set as
        /// ActionButtonIndex. Clearing calls UpdateFilter directly instead of waiting for the
        /// buffered change event, and gives focus back to the grid if the box had it.
        /// </summary>
        private void m_FindTextBox_ButtonPressed(object sender, ButtonPressedEventArgs e)
        {
            int buttonIndex = e.Button.Index;
            if (buttonIndex == 0)
            {
                // Reset the found string
                m_FindTextBox.EditValue = string.Empty;
                UpdateFilter(this, e);
                if (m_FindBoxActive == true)
                    m_ProjectGrid.Focus ();
            }
        }

        /// <summary>
        /// AcceptButton is cleared so Enter in the box does not start a compare, and the Compare
        /// button is repainted to show the change.
        /// </summary>
        private void FindBoxActivated(object sender, EventArgs e)
        {
            m_FindBoxActive = true;
            AcceptButton = null;
            m_CompareButton.Refresh();
            UpdateFindBoxBackground(true);
        }

        /// <summary>
        /// Restores Compare as the default and keeps the clear glyph visible while a filter is
        /// still active; the plain glyph returns only for an empty filter.
        /// </summary>
        private void FindBoxDeactivated(object sender, EventArgs e)
        {
            m_FindBoxActive = false;
            UpdateFindBoxButton(false);
            AcceptButton = m_CompareButton;
            m_CompareButton.Refresh();
            if (string.IsNullOrEmpty(m_ProjectGrid.FilterPhrase))
                UpdateFindBoxBackground(false);
        }

        /// <summary>
        /// Collects the non-empty list items, puts a new non-empty value that is not yet listed at
        /// the front of both the list and the combo items, and saves the result. With items "a","b"
        /// and the value "c", the saved history is "c","a","b".
        /// </summary>
        private void SaveFindHistory(object sender, EventArgs e)
        {
            List<string> filterHistory = new List<string>(m_FindTextBox.Properties.Items.Count + 1);
            for (int i = 0; i < m_FindTextBox.Properties.Items.Count; i++)
            {
                string filter = m_FindTextBox.Properties.Items[i].ToString();
                if (!string.IsNullOrEmpty(filter))
                    filterHistory.Add(filter);
            }

            ComboBoxEdit comboBox = sender as ComboBoxEdit;
            if (comboBox != null)
            {
                string currentFilter = comboBox.EditValue as string;
                if (!string.IsNullOrEmpty(currentFilter) && !filterHistory.Contains(currentFilter))
                {
                    m_FindTextBox.Properties.Items.Insert(0, currentFilter);
                    filterHistory.Insert(0, currentFilter);
                }
            }
            ApplicationConfiguration.SavedApplicationOptions.ProjectFindHistory = filterHistory.ToArray();
            // Enables the drop-down unconditionally, since the history just saved may contain an
            // entry.
            UpdateFindBoxButton(true);
        }

        /// <summary>
        /// Stops the timer at the end, so each start gives one tick. While the browse box has focus
        /// and the grid is not refreshing, it shows the tooltip for an invalid grid and colours the
        /// box pink when the folder is missing or the grid invalid, restoring the selection across
        /// the repaint.
        /// </summary>
        private void BrowseBoxTimerTick(object sender, EventArgs e)
        {
            if (m_BrowseBoxActive && !m_ProjectGrid.IsValid && !m_ProjectGrid.IsRefreshing)
            {
                ShowToolTip(m_BrowseBox);
            }

            // BrowseBoxDeactivated calls this after clearing m_BrowseBoxActive, so in that call
            // only the timer stop takes effect.
            if (m_BrowseBoxActive && !m_ProjectGrid.IsRefreshing)
            {
                int selectionStart = m_BrowseBox.SelectionStart;
                int selectionLength = m_BrowseBox.SelectionLength;
                if (!System.IO.Directory.Exists(Directory) || !m_ProjectGrid.IsValid)
                {
                    m_BrowseBox.BackColor = m_UseWarningColor;
                    m_BrowseBox.Invalidate(true);
                    m_BrowseBox.Refresh();
                }
                else
                {
                    m_BrowseBox.BackColor = m_UseNormalColor;
                    m_BrowseBox.Invalidate(true);
                    m_BrowseBox.Refresh();
                }
                m_BrowseBox.SelectionStart = selectionStart;
                m_BrowseBox.SelectionLength = selectionLength;
            }
            m_BrowseBoxTimer.Stop();
        }

        /// <summary>
        /// Shows the control's own tooltip text and title at the bottom left through the shared
        /// tooltip controller.
        /// </summary>
        private void ShowToolTip(BaseControl control)
        {
            ShowToolTip(control, control.ToolTip, control.ToolTipTitle);
        }

        private void ShowToolTip(Control control, string toolTip, string toolTipTitle)
        {
            m_ToolTipController.DefaultController.ShowHint(toolTip, toolTipTitle, control, ToolTipLocation.BottomLeft);
        }

        /// <summary>
        /// Normalises the path and keeps any malformed-path exception as the failure; a path that
        /// fails normalisation stays as given.
        /// </summary>
        private void UpdateBrowseBoxButton(string path)
        {
            Exception failure = null;
            try
            {
                path = Path.GetFullPath(path);
            }
            catch (ArgumentException ex)
            {
                failure = ex;
            }
            catch (NotSupportedException ex)
            {
                failure = ex;
            }

            // Remember selections
            int selectionStart = m_BrowseBox.SelectionStart;
            int selectionLength = m_BrowseBox.SelectionLength;
            try
            {
                // While the grid is not refreshing, a missing folder or an invalid grid counts as
                // a failure, and the grid's LastFailureReason takes the place of a normalisation
                // error.
                if (!m_ProjectGrid.IsRefreshing && (!System.IO.Directory.Exists(path) || !m_ProjectGrid.IsValid))
                {
                    if (m_ProjectGrid.LastFailureReason != null)
                        failure = m_ProjectGrid.LastFailureReason;

                    // The colour is set here only when the box lacks focus; while it has focus,
                    // BrowseBoxTimerTick handles the colour.
                    if (!m_BrowseBoxActive)
                    {
                        m_BrowseBox.BackColor = m_UseWarningColor;
                        m_BrowseBox.Invalidate(true);
                        m_BrowseBox.Refresh();
                    }

                    // The title and message are set only when a failure is known, so a missing
                    // folder with no exception keeps the old tooltip.
                    if (failure != null)
                    {
                        m_BrowseBox.ToolTipTitle = "Unable to browse this folder";
                        m_BrowseBox.ToolTip = failure.Message;
                    }
                }
                else
                {
                    if (!m_BrowseBoxActive)
                    {
                        m_BrowseBox.BackColor = m_UseNormalColor;
                        m_BrowseBox.Invalidate(true);
                        m_BrowseBox.Refresh();
                    }
                    // On success the title is cleared and any open hint is hidden.
                    m_BrowseBox.ToolTipTitle = null;
                    m_ToolTipController.DefaultController.HideHint();
                }
            }
            finally
            {
                // Restore selection
                m_BrowseBox.SelectionStart = selectionStart;
                m_BrowseBox.SelectionLength = selectionLength;
            }
        }

        /// <summary>
        /// The getter reads the grid's folder. The setter ignores the same value; otherwise it
        /// clears the filter, points the grid at the folder, saves the folder to the options,
        /// updates the browse box state and selects the first row.
        /// </summary>
        public string Directory
        {
            get { return (m_ProjectGrid.Directory); }
            set
            {
                if (value == m_ProjectGrid.Directory) return;

                // Remember selections
                int selectionStart = m_BrowseBox.SelectionStart;
                int selectionLength = m_BrowseBox.SelectionLength;
                
                // Reset the found string
                m_FindTextBox.EditValue = string.Empty;
                // Called directly so the empty filter is applied at once instead of after the
                // buffered change event.
                UpdateFilter(this, null);

                // Update file grid
                m_ProjectGrid.Directory = value;

                // Remember in for next time
                ApplicationConfiguration.SavedApplicationOptions.ProjectDirectory = value;

                UpdateBrowseBoxButton(value);

                m_ProjectGrid.SelectFirstRow();

                // Selection is restored only while the user is typing in the browse box.
                if (m_BrowseBoxActive)
                {
                    m_BrowseBox.SelectionStart = selectionStart;
                    m_BrowseBox.SelectionLength = selectionLength;
                }
            }
        }

        /// <summary>
        /// Seeds the chooser with the current folder; a malformed or too-long current path is
        /// ignored so the dialog opens anyway.
        /// </summary>
        private void ButtonChangeFolderClick(object sender, EventArgs e)
        {
            using (ModalFolderChooser modalFolderChooser = new ModalFolderChooser())
            {
                modalFolderChooser.IsOpenDialog = true;
                try
                {
                    modalFolderChooser.Folder = Directory;
                }
                catch (ArgumentException)
                {
                    // ignore if the directory is invalid
                }
                catch (NotSupportedException)
                {
                }
                catch(PathTooLongException)
                {
                }

                if (modalFolderChooser.ShowDialog(this) == DialogResult.OK)
                {
                    // Assignment runs right to left: Directory is set first, so a change handler
                    // that follows finds Directory already equal and stops early.
                    m_BrowseBox.EditValue = Directory = modalFolderChooser.Folder;
                    m_BrowseBox.Properties.Items.Add(modalFolderChooser.Folder);
                    // With null event args, OnAddingDirectoryToRecentHistory saves only the list
                    // items, which now include the new folder.
                    OnAddingDirectoryToRecentHistory(this, null);
                }
            }
        }

        /// <summary>
        /// Runs on edit and selection changes and when the box loses focus; an EditValue that is
        /// not a string sets Directory to null.
        /// </summary>
        private void DirectoryBoxTextChanged(object sender, EventArgs e)
        {
            if ((m_BrowseBox.EditValue as string) != Directory)
            {
                // Folder changed: reset the search
                m_FindTextBox.EditValue = string.Empty;
            }
            Directory = m_BrowseBox.EditValue as string;
        }

        /// <summary>
        /// Clears the warning colour while typing and removes Compare as the default so Enter stays
        /// in the box.
        /// </summary>
        private void BrowseBoxActivated(object sender, EventArgs e)
        {
            m_BrowseBoxActive = true;
            m_BrowseBox.BackColor = SystemColors.Window;
            AcceptButton = null;
            m_CompareButton.Refresh();
        }

        /// <summary>
        /// The steps run in order: clear the focus flag, run the tick for its timer stop, restore
        /// Compare as default, commit the typed folder, colour pink if the grid is invalid, then
        /// show the folder's full path.
        /// </summary>
        private void BrowseBoxDeactivated(object sender, EventArgs e)
        {
            m_BrowseBoxActive = false;
            BrowseBoxTimerTick(sender, e);
            AcceptButton = m_CompareButton;
            m_CompareButton.Refresh();
            DirectoryBoxTextChanged(sender, e);
            if (!m_ProjectGrid.IsValid && !m_ProjectGrid.IsRefreshing)
                m_BrowseBox.BackColor = m_UseWarningColor;
            // Only an existing folder is normalised, so a relative entry "Projects" that exists
            // becomes its absolute path under the current working directory; setting EditValue can
            // run DirectoryBoxTextChanged again, which then commits that full path.
            string tidyPath = Directory;
            try
            {
                if(System.IO.Directory.Exists(tidyPath))
                    tidyPath = Path.GetFullPath(tidyPath);
            }
            catch (ArgumentException)
            {
                // User may enter a path which is invalid
            }
            catch (NotSupportedException)
            {
                // User may enter a path which is invalid
            }
            if ((m_BrowseBox.EditValue as string) != tidyPath)
                m_BrowseBox.EditValue = tidyPath;
        }

        /// <summary>
        /// Rebuilds the saved folder history from every browse list item normalised with
        /// Path.GetFullPath, skipping malformed ones, then appends the item being added when it is
        /// not already present; e is null when called from ButtonChangeFolderClick.
        /// </summary>
        private void OnAddingDirectoryToRecentHistory(object sender, AddingMRUItemEventArgs e)
        {
            List<string> projectDirectoryHistory = new List<string>();
            foreach (object item in m_BrowseBox.Properties.Items)
            {
                try
                {
                    string existingItem = item.ToString();
                    if (existingItem != null)
                    {
                        existingItem = Path.GetFullPath(existingItem);
                        projectDirectoryHistory.Add(existingItem);
                    }
                }
                catch (ArgumentException)
                {
                }
                catch (NotSupportedException)
                {
                }
            }
            if (e != null)
            {
                try
                {
                    string existingItem = e.Item as string;
                    if (existingItem != null)
                        existingItem = Path.GetFullPath(existingItem);
                    if (existingItem != null && !projectDirectoryHistory.Contains(existingItem))
                        projectDirectoryHistory.Add(existingItem);
                }
                catch (ArgumentException)
                {
                }
                catch (NotSupportedException)
                {
                }
            }
            ApplicationConfiguration.SavedApplicationOptions.ProjectDirectoryHistory = projectDirectoryHistory;
        }

        /// <summary>
        /// Disposes the designer container, which owns the tooltip controller and the timer.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Designer layout: wires the grid's refresh-starting, row-navigated and open-request
        /// events to GridReloadFiles, RefreshButtons and EditButtonClick; sets a 1500 ms browse
        /// timer; gives the find box a clear glyph at index 0 and a drop-down at index 1; makes
        /// EditValueChanged buffered on both boxes; caps both lists at 10 items; and makes Close
        /// the CancelButton.
        /// </summary>
        private void InitializeComponent()
        {
            components = new System.ComponentModel.Container();
            ComponentResourceManager resources = new ComponentResourceManager(typeof(ProjectChooserForm));
            SerializableAppearanceObject findButtonAppearance = new SerializableAppearanceObject();
            SerializableAppearanceObject dropDownButtonAppearance = new SerializableAppearanceObject();
            m_ToolTipController = new DefaultToolTipController(components);
            m_NewButton = new SimpleButton();
            m_EditButton = new SimpleButton();
            m_BottomPanel = new PanelControl();
            tableLayoutPanel1 = new TableLayoutPanel();
            m_DeployButton = new SimpleButton();
            m_CloseButton = new SimpleButton();
            m_CompareButton = new SimpleButton();
            m_RadioShowOnStartup = new CheckBox();
            m_GridPanel = new PanelControl();
            m_ProjectGrid = new ProjectGridControl();
            m_BrowseBoxTimer = new Timer(components);
            m_BrowsePanel = new PanelControl();
            m_BrowseBox = new MRUEdit();
            m_BrowseLabel = new LabelControl();
            m_ChangeFolderButton = new SimpleButton();
            m_FindPanel = new PanelControl();
            m_FindTextBox = new MRUEdit();
            m_FindLabel = new LabelControl();
            m_TopPanel = new PanelControl();
            ((ISupportInitialize)m_BottomPanel).BeginInit();
            m_BottomPanel.SuspendLayout();
            tableLayoutPanel1.SuspendLayout();
            ((ISupportInitialize)m_GridPanel).BeginInit();
            m_GridPanel.SuspendLayout();
            ((ISupportInitialize)m_BrowsePanel).BeginInit();
            m_BrowsePanel.SuspendLayout();
            ((ISupportInitialize)m_BrowseBox.Properties).BeginInit();
            ((ISupportInitialize)m_FindPanel).BeginInit();
            m_FindPanel.SuspendLayout();
            ((ISupportInitialize)m_FindTextBox.Properties).BeginInit();
            ((ISupportInitialize)m_TopPanel).BeginInit();
            m_TopPanel.SuspendLayout();
            SuspendLayout();
            // 
            // m_ToolTipController
            // 
            m_ToolTipController.DefaultController.AutoPopDelay = 60000;
            m_ToolTipController.DefaultController.ToolTipType = ToolTipType.Standard;
            // 
            // m_NewButton
            // 
            resources.ApplyResources(m_NewButton, "m_NewButton");
            m_NewButton.Name = "m_NewButton";
            m_NewButton.ToolTipController = m_ToolTipController.DefaultController;
            m_NewButton.Click += m_NewButton_Click;
            // 
            // m_EditButton
            // 
            resources.ApplyResources(m_EditButton, "m_EditButton");
            m_EditButton.Image = (Image)resources.GetObject("m_EditButton.Image");
            m_EditButton.Name = "m_EditButton";
            m_EditButton.ToolTipController = m_ToolTipController.DefaultController;
            m_EditButton.Click += EditButtonClick;
            // 
            // m_BottomPanel
            // 
            m_BottomPanel.Appearance.BackColor = Color.Transparent;
            m_BottomPanel.Appearance.Options.UseBackColor = true;
            m_BottomPanel.BorderStyle = BorderStyles.NoBorder;
            m_BottomPanel.Controls.Add(tableLayoutPanel1);
            m_BottomPanel.Controls.Add(m_RadioShowOnStartup);
            resources.ApplyResources(m_BottomPanel, "m_BottomPanel");
            m_BottomPanel.Name = "m_BottomPanel";
            // 
            // tableLayoutPanel1
            // 
            resources.ApplyResources(tableLayoutPanel1, "tableLayoutPanel1");
            tableLayoutPanel1.Controls.Add(m_DeployButton, 2, 0);
            tableLayoutPanel1.Controls.Add(m_NewButton, 0, 0);
            tableLayoutPanel1.Controls.Add(m_EditButton, 1, 0);
            tableLayoutPanel1.Controls.Add(m_CloseButton, 4, 0);
            tableLayoutPanel1.Controls.Add(m_CompareButton, 3, 0);
            tableLayoutPanel1.Name = "tableLayoutPanel1";
            // 
            // m_DeployButton
            // 
            resources.ApplyResources(m_DeployButton, "m_DeployButton");
            m_DeployButton.Image = (Image)resources.GetObject("m_DeployButton.Image");
            m_DeployButton.Name = "m_DeployButton";
            m_DeployButton.Click += DeployNowMenuItemClick;
            // 
            // m_CloseButton
            // 
            resources.ApplyResources(m_CloseButton, "m_CloseButton");
            m_CloseButton.DialogResult = DialogResult.Cancel;
            m_CloseButton.Name = "m_CloseButton";
            m_CloseButton.ToolTipController = m_ToolTipController.DefaultController;
            // 
            // m_CompareButton
            // 
            resources.ApplyResources(m_CompareButton, "m_CompareButton");
            m_CompareButton.Name = "m_CompareButton";
            m_CompareButton.Click += CompareButtonClick;
            // 
            // m_RadioShowOnStartup
            // 
            resources.ApplyResources(m_RadioShowOnStartup, "m_ShowOnStartup");
            m_RadioShowOnStartup.Name = "m_ShowOnStartup";
            m_RadioShowOnStartup.UseVisualStyleBackColor = true;
            // 
            // m_GridPanel
            // 
            m_GridPanel.BorderStyle = BorderStyles.NoBorder;
            m_GridPanel.Controls.Add(m_ProjectGrid);
            resources.ApplyResources(m_GridPanel, "m_GridPanel");
            m_GridPanel.Name = "m_GridPanel";
            // 
            // m_ProjectGrid
            // 
            resources.ApplyResources(m_ProjectGrid, "m_ProjectGrid");
            m_ProjectGrid.Name = "m_ProjectGrid";
            m_ProjectGrid.AddRefreshStartingHandler(GridReloadFiles);
            m_ProjectGrid.AddRowNavigatedHandler(RefreshButtons);
            m_ProjectGrid.AddProjectOpenRequestedHandler(EditButtonClick);
            // 
            // m_BrowseBoxTimer
            // 
            m_BrowseBoxTimer.Interval = 1500;
            m_BrowseBoxTimer.Tick += BrowseBoxTimerTick;
            // 
            // m_BrowsePanel
            // 
            m_BrowsePanel.BorderStyle = BorderStyles.NoBorder;
            m_BrowsePanel.Controls.Add(m_BrowseBox);
            m_BrowsePanel.Controls.Add(m_BrowseLabel);
            m_BrowsePanel.Controls.Add(m_ChangeFolderButton);
            resources.ApplyResources(m_BrowsePanel, "m_BrowsePanel");
            m_BrowsePanel.Name = "m_BrowsePanel";
            // 
            // m_BrowseBox
            // 
            resources.ApplyResources(m_BrowseBox, "m_BrowseBox");
            m_BrowseBox.EnterMoveNextControl = true;
            m_BrowseBox.Name = "m_BrowseBox";
            m_BrowseBox.Properties.Appearance.Options.UseTextOptions = true;
            m_BrowseBox.Properties.Appearance.TextOptions.Trimming = Trimming.EllipsisPath;
            m_BrowseBox.Properties.Buttons.AddRange(new EditorButton[] { new EditorButton(ButtonPredefines.Combo) });
            m_BrowseBox.Properties.EditValueChangedFiringMode = EditValueChangedFiringMode.Buffered;
            m_BrowseBox.Properties.MaxItemCount = 10;
            m_BrowseBox.Properties.TextEditStyle = TextEditStyles.DisableTextEditor;
            m_BrowseBox.EditValueChanged += DirectoryBoxTextChanged;
            m_BrowseBox.SelectedIndexChanged += DirectoryBoxTextChanged;
            m_BrowseBox.Enter += BrowseBoxActivated;
            m_BrowseBox.Leave += BrowseBoxDeactivated;
            // 
            // m_BrowseLabel
            // 
            resources.ApplyResources(m_BrowseLabel, "m_BrowseLabel");
            m_BrowseLabel.Name = "m_BrowseLabel";
            // 
            // m_ChangeFolderButton
            // 
            resources.ApplyResources(m_ChangeFolderButton, "m_ChangeFolderButton");
            m_ChangeFolderButton.Name = "m_ChangeFolderButton";
            m_ChangeFolderButton.Click += ButtonChangeFolderClick;
            // 
            // m_FindPanel
            // 
            m_FindPanel.BorderStyle = BorderStyles.NoBorder;
            m_FindPanel.Controls.Add(m_FindTextBox);
            m_FindPanel.Controls.Add(m_FindLabel);
            resources.ApplyResources(m_FindPanel, "m_FindPanel");
            m_FindPanel.Name = "m_FindPanel";
            // 
            // m_FindTextBox
            // 
            resources.ApplyResources(m_FindTextBox, "m_FindTextBox");
            m_FindTextBox.Name = "m_FindTextBox";
            m_FindTextBox.Properties.ActionButtonIndex = 1;
            findButtonAppearance.BackColor = SystemColors.Window;
            findButtonAppearance.Options.UseBackColor = true;
            dropDownButtonAppearance.BackColor = SystemColors.Window;
            dropDownButtonAppearance.Options.UseBackColor = true;
            m_FindTextBox.Properties.Buttons.AddRange(new EditorButton[]
            {
                new EditorButton(ButtonPredefines.Glyph, "", 7, true, true, false, HorzAlignment.Center,
                                 (Image)resources.GetObject("m_FindTextBox.Properties.Buttons"), new KeyShortcut(Keys.None), findButtonAppearance),
                new EditorButton(ButtonPredefines.Combo, "", 6, true, true, false, HorzAlignment.Center,
                                 null, new KeyShortcut(Keys.None), dropDownButtonAppearance)
            });
            m_FindTextBox.Properties.ButtonsStyle = BorderStyles.UltraFlat;
            m_FindTextBox.Properties.EditValueChangedFiringMode = EditValueChangedFiringMode.Buffered;
            m_FindTextBox.Properties.MaxItemCount = 10;
            m_FindTextBox.Properties.MaxLength = 150;
            // 
            // m_FindLabel
            // 
            resources.ApplyResources(m_FindLabel, "m_FindLabel");
            m_FindLabel.Name = "m_FindLabel";
            // 
            // m_TopPanel
            // 
            m_TopPanel.BorderStyle = BorderStyles.NoBorder;
            m_TopPanel.Controls.Add(m_FindPanel);
            m_TopPanel.Controls.Add(m_BrowsePanel);
            resources.ApplyResources(m_TopPanel, "m_TopPanel");
            m_TopPanel.Name = "m_TopPanel";
            // 
            // ProjectChooserForm
            // 
            AcceptButton = m_CompareButton;
            CancelButton = m_CloseButton;
            resources.ApplyResources(this, "$this");
            Controls.Add(m_GridPanel);
            Controls.Add(m_BottomPanel);
            Controls.Add(m_TopPanel);
            DoubleBuffered = true;
            MaximizeBox = false;
            MinimizeBox = false;
            Name = "ProjectChooserForm";
            ShowInTaskbar = false;
            SizeGripStyle = SizeGripStyle.Show;
            Load += FormLoad;
            Activated += FormActivated;
            HelpRequested += FormHelpRequested;
            ((ISupportInitialize)m_BottomPanel).EndInit();
            m_BottomPanel.ResumeLayout(false);
            m_BottomPanel.PerformLayout();
            tableLayoutPanel1.ResumeLayout(false);
            ((ISupportInitialize)m_GridPanel).EndInit();
            m_GridPanel.ResumeLayout(false);
            ((ISupportInitialize)m_BrowsePanel).EndInit();
            m_BrowsePanel.ResumeLayout(false);
            m_BrowsePanel.PerformLayout();
            ((ISupportInitialize)m_BrowseBox.Properties).EndInit();
            ((ISupportInitialize)m_FindPanel).EndInit();
            m_FindPanel.ResumeLayout(false);
            m_FindPanel.PerformLayout();
            ((ISupportInitialize)m_FindTextBox.Properties).EndInit();
            ((ISupportInitialize)m_TopPanel).EndInit();
            m_TopPanel.ResumeLayout(false);
            ResumeLayout(false);
        }
    }
}
