using System.Drawing;
using System.IO;
using System.Windows.Forms;
using ZalriLio.Shared.Controls;
using ZalriLio.SQLToolsUI.Common;
using ZalriLio.SQLToolsUI.ApplicationHandling;
using ZalriLio.SQLToolsUI.Projects;

namespace ZalriLio.SQLToolsUI.MainForm
{
    /// <summary>
    /// The program's main window: it shows the current project's comparison.
    /// </summary>
    public class MainForm : Form
    {
        private readonly ToolStripMenuItem m_RecentProjectsMenu = new ToolStripMenuItem("Recent &Projects");
        private BaseObjectGridControl m_ObjectGrid;
        private string m_FindPhrase = string.Empty;
        private int m_StopUpdateCount;

        /// <summary>
        /// The window holds the menu, whose items are AppCommands' commands, and no project yet.
        /// </summary>
        public MainForm()
        {
            MenuStrip menu = new MenuStrip();
            menu.Items.Add(CommandMenu("&File", "&New Project...", "NewProject", "&Open Project...", "OpenProject",
                "&Save Project", "SaveProject", "Save Project &As...", "SaveProjectAs", "&Close Project", "CloseProject",
                "Print Pre&view", "PrintPreview", "&Print", "Print", "E&xit", "Exit"));
            ((ToolStripMenuItem)menu.Items[0]).DropDownItems.Insert(5, m_RecentProjectsMenu);
            menu.Items.Add(CommandMenu("&Edit", "&Edit Project...", "EditProject", "Project &Options...", "ProjectOptions",
                "Select &All Tables", "SelectAllTables", "Select &No Tables", "SelectNoTables"));
            menu.Items.Add(CommandMenu("&Actions", "&Refresh", "Refresh", "&Synchronization Wizard...", "Migrate",
                "Change Synchronization &Direction", "ChangeSyncDirn", "&Generate Report...", "GenerateReport",
                "&Launch Partner Program", "LaunchPartnerProgram"));
            menu.Items.Add(CommandMenu("&Tools", "&Options...", "Options"));
            menu.Items.Add(CommandMenu("&Help", "&Help", "Help", "Support &Forum", "SupportForum", "Provide &Feedback", "ProvideFeedback",
                "Check for &Updates", "CheckForUpdates", "&Enter Serial Number...", "EnterSerialNumber",
                "&Deactivate Serial Number...", "DeactivateSerialNumber", "&About", "About"));
            MainMenuStrip = menu;
            Controls.Add(menu);
            ClientSize = new Size(800, 560);
            IndicateProjectSaved(null);
            RefreshRecentlyUsedFiles();
        }

        /// <summary>
        /// A top menu from pairs of item text and the AppCommands command the item runs.
        /// </summary>
        private static ToolStripMenuItem CommandMenu(string text, params string[] items)
        {
            ToolStripMenuItem menu = new ToolStripMenuItem(text);
            for (int i = 0; i < items.Length; i += 2) {
                string command = items[i + 1];
                menu.DropDownItems.Add(items[i], null, delegate {
                    object none = null;
                    AppCommands.ExecuteCommand(command, ref none);
                });
            }
            return menu;
        }

        /// <summary>
        /// True while a comparison runs; commands then leave the current controller in place.
        /// </summary>
        internal bool Comparing { get; set; }

        /// <summary>
        /// The phrase the object list is searched for; a new project starts with none.
        /// </summary>
        internal string FindPhrase
        {
            get { return m_FindPhrase; }
            set
            {
                m_FindPhrase = value ?? string.Empty;
                if (m_ObjectGrid != null) {
                    m_ObjectGrid.FindPhrase = m_FindPhrase;
                }
            }
        }

        /// <summary>
        /// Where, inside the window, a new project's dialog opens: below the menu and tool bars.
        /// </summary>
        internal Point NewProjectLocation
        {
            get
            {
                int top = 0;
                foreach (Control control in Controls) {
                    if (control is ToolStrip && control.Dock == DockStyle.Top) {
                        top += control.Height;
                    }
                }
                return new Point(0, top);
            }
        }

        /// <summary>
        /// StopUpdate(false) holds the window's layout and painting while a dialog works on the
        /// project; StopUpdate(true) lets it go again. Calls nest.
        /// </summary>
        internal void StopUpdate(bool update)
        {
            if (!update) {
                if (m_StopUpdateCount++ == 0) {
                    SuspendLayout();
                }
            } else if (m_StopUpdateCount > 0 && --m_StopUpdateCount == 0) {
                ResumeLayout(true);
                Invalidate(true);
            }
        }

        /// <summary>
        /// The title names the saved project's file; with no project it is the product alone.
        /// </summary>
        internal void IndicateProjectSaved(IProject project)
        {
            if (project == null || string.IsNullOrEmpty(project.FileName)) {
                Text = ApplicationConfiguration.ProductName;
            } else {
                Text = string.Format("{0} - {1}", Path.GetFileNameWithoutExtension(project.FileName), ApplicationConfiguration.ProductName);
            }
        }

        /// <summary>
        /// Rebuilds the recent projects menu from the recent projects list; each item opens its file.
        /// </summary>
        internal void RefreshRecentlyUsedFiles()
        {
            m_RecentProjectsMenu.DropDownItems.Clear();
            if (ApplicationConfiguration.RecentProjectsList == null) {
                return;
            }
            foreach (string fileName in ApplicationConfiguration.RecentProjectsList.GetMRUFileNamesEx()) {
                ToolStripMenuItem item = new ToolStripMenuItem(fileName);
                item.Click += delegate {
                    object path = fileName;
                    AppCommands.ExecuteCommand("--OEP--:", ref path);
                };
                m_RecentProjectsMenu.DropDownItems.Add(item);
            }
            m_RecentProjectsMenu.Enabled = m_RecentProjectsMenu.DropDownItems.Count != 0;
        }

        /// <summary>
        /// A comparison was made or refreshed: the tool's object list shows it.
        /// </summary>
        internal void NewComparisonCreated(bool newProject)
        {
            if (m_ObjectGrid == null) {
                m_ObjectGrid = ApplicationConfiguration.ComponentSettings.GetObjectGrid(this);
                m_ObjectGrid.Dock = DockStyle.Fill;
                Controls.Add(m_ObjectGrid);
                m_ObjectGrid.BringToFront();
            }
            m_ObjectGrid.FindPhrase = newProject ? string.Empty : m_FindPhrase;
            m_ObjectGrid.Populate(ApplicationConfiguration.Controller.Comparison);
            m_ObjectGrid.Visible = true;
            ChangeButtonStates(true);
        }

        internal void PrintPreview()
        {
            if (m_ObjectGrid != null) {
                m_ObjectGrid.Print(true);
            }
        }

        internal void PrintAllObjectGrid()
        {
            if (m_ObjectGrid != null) {
                m_ObjectGrid.Print(false);
            }
        }

        internal void SelectAllTables()
        {
            if (m_ObjectGrid != null) {
                m_ObjectGrid.SelectAllNone(true);
            }
        }

        internal void SelectNoTables()
        {
            if (m_ObjectGrid != null) {
                m_ObjectGrid.SelectAllNone(false);
            }
        }

        /// <summary>
        /// After a serial number was entered or taken away: the title shows the edition now in force.
        /// </summary>
        internal void ResetLicensedState()
        {
            IndicateProjectSaved(ApplicationConfiguration.Controller != null ? ApplicationConfiguration.Controller.Project : null);
            if (ApplicationConfiguration.Licensing != null) {
                Text = string.Format("{0} ({1})", Text, ApplicationConfiguration.Licensing.Edition);
            }
        }

        internal void ShowSyncWizard()
        {
            object none = null;
            AppCommands.ExecuteCommand("Migrate", ref none);
        }

        internal void EditProject()
        {
            object none = null;
            AppCommands.ExecuteCommand("EditProject", ref none);
        }

        /// <summary>
        /// The window's size, place and state now, to be saved on exit.
        /// </summary>
        internal FormLayout FormLayout
        {
            get { return new FormLayout(this); }
        }

        /// <summary>
        /// The project chooser, over the main window, until the user closes it.
        /// </summary>
        internal void ShowChooseProject()
        {
            using (ProjectChooser.ProjectChooserForm chooser = new ProjectChooser.ProjectChooserForm()) {
                chooser.ShowDialog(this);
            }
        }

        /// <summary>
        /// Opens a project file given at start: compared at once when autoCompare is set, else
        /// shown for review in its project dialog.
        /// </summary>
        internal void LoadProject(string fileName, bool autoCompare, bool checkForOpenProjects)
        {
            AppCommands.OpenAndCompareProject(fileName, autoCompare, checkForOpenProjects);
        }

        /// <summary>
        /// The start with no project named: the project chooser when the options say so, else a
        /// new project's dialog.
        /// </summary>
        internal void ShowProject()
        {
            if (ApplicationConfiguration.SavedApplicationOptions.ShowProjectChooserAtStartup) {
                ShowChooseProject();
            } else {
                object none = null;
                AppCommands.ExecuteCommand("NewProject", ref none);
            }
        }

        /// <summary>
        /// A comparison is open when the current project's controller holds one.
        /// </summary>
        internal bool HasComparison()
        {
            return ApplicationConfiguration.Controller != null && ApplicationConfiguration.Controller.Comparison != null;
        }

        /// <summary>
        /// Enables or disables the tool bar buttons, which act on the open project.
        /// </summary>
        internal void ChangeButtonStates(bool enabled)
        {
            foreach (Control control in Controls) {
                ToolStrip toolStrip = control as ToolStrip;
                if (toolStrip == null) {
                    continue;
                }
                foreach (ToolStripItem item in toolStrip.Items) {
                    if (item is ToolStripButton) {
                        item.Enabled = enabled;
                    }
                }
            }
        }

        /// <summary>
        /// Hides the comparison content; the menu, tool and status bars stay.
        /// </summary>
        internal void HideContent()
        {
            foreach (Control control in Controls) {
                if (!(control is ToolStrip)) {
                    control.Visible = false;
                }
            }
        }

        /// <summary>
        /// After a cancelled project edit, the window shows the original project again.
        /// </summary>
        internal void RestoreProject(IProject project)
        {
            ChangeButtonStates(project != null);
            foreach (Control control in Controls) {
                control.Visible = true;
            }
        }
    }
}
