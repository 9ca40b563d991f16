using System.Drawing;
using System.Windows.Forms;
using ZalriLio.DalbeBex.Engine;
using ZalriLio.SQLDataGenerator.Engine.Project;
using ZalriLio.SQLDataGenerator.UI.Controls;
using ZalriLio.SQLDataGenerator.UI.Forms.ProjectConfiguration;
using ZalriLio.SQLDataGenerator.UI.Forms.GlobalIncrementSeed;
using ZalriLio.SQLDataGenerator.UI.Forms.TableDetails;

namespace ZalriLio.SQLDataGenerator.UI
{
    /// <summary>
    /// The data generator's main window: the project's tables and columns on the left, the selected
    /// column's generator and the selected table's row count and preview on the right; its menus
    /// make, open and save the project, change the seeds and generate the data (EngineClass). Its views tell each other which table and column is selected
    /// through SelectedTableField.
    /// </summary>
    public class MainForm : Form
    {
        private readonly DatabaseTree m_DatabaseTree;
        private readonly ColumnDetail m_ColumnDetail;
        private readonly TableDetail m_TableDetail;
        private readonly ToolStripItem[] m_ProjectCommands;
        private TableFieldSelectedEventArgs m_Selection;

        public event TableFieldSelectedEvent SelectedTableField;

        public MainForm()
        {
            Text = "Data Generator";
            ClientSize = new Size(1000, 700);
            StartPosition = FormStartPosition.CenterScreen;

            m_TableDetail = new TableDetail { Dock = DockStyle.Fill, Visible = false };
            m_ColumnDetail = new ColumnDetail { Dock = DockStyle.Top, Height = 340, Visible = false };
            m_DatabaseTree = new DatabaseTree { Dock = DockStyle.Left, Width = 420 };
            m_DatabaseTree.SelectedTableField += OnSelectedTableField;
            m_DatabaseTree.ModifiedHandler += (sender, e) => MarkDirty();
            m_ColumnDetail.Modified += (sender, e) => MarkDirty();
            m_TableDetail.Modified += (sender, e) => MarkDirty();
            Controls.Add(m_TableDetail);
            Controls.Add(m_ColumnDetail);
            Controls.Add(new Splitter { Dock = DockStyle.Left });
            Controls.Add(m_DatabaseTree);

            var menu = new MenuStrip();
            var save = new ToolStripMenuItem("&Save Project", null, (sender, e) => { if (string.IsNullOrEmpty(Controller.Engine.ProjectFileName)) SaveProjectAs(); else Controller.Engine.SaveProject(); }) { ShortcutKeys = Keys.Control | Keys.S };
            var saveAs = new ToolStripMenuItem("Save Project &As...", null, (sender, e) => SaveProjectAs());
            var changeSeeds = new ToolStripMenuItem("&Change All Seeds...", null, (sender, e) => ChangeAllSeeds());
            var actionPlan = new ToolStripMenuItem("Show &Action Plan...", null, (sender, e) => Controller.Engine.ShowActionPlan());
            var generate = new ToolStripMenuItem("&Generate Data...", null, (sender, e) => Controller.Engine.PopulateDatabase(), Keys.F5);
            m_ProjectCommands = new ToolStripItem[] { save, saveAs, changeSeeds, actionPlan, generate };
            menu.Items.Add(new ToolStripMenuItem("&File", null,
                new ToolStripMenuItem("&New Project...", null, (sender, e) => NewProject(), Keys.Control | Keys.N),
                new ToolStripMenuItem("New Project from Scripts &Folder...", null, (sender, e) => NewProjectFromScriptsFolder()),
                new ToolStripMenuItem("&Open Project...", null, (sender, e) => OpenProject(), Keys.Control | Keys.O),
                save, saveAs, new ToolStripSeparator(),
                new ToolStripMenuItem("E&xit", null, (sender, e) => Close())));
            menu.Items.Add(new ToolStripMenuItem("&Tools", null, changeSeeds, actionPlan));
            menu.Items.Add(new ToolStripMenuItem("&Generate", null, generate));
            menu.Items.Add(new ToolStripMenuItem("&Help", null,
                new ToolStripMenuItem("&Contents", null, (sender, e) => Controller.ShowHelpContents(-1), Keys.F1)));
            MainMenuStrip = menu;
            Controls.Add(menu);
            EnableProjectCommands();
        }

        /// <summary>
        /// Opens a project file and shows it; a project that does not open leaves the one shown.
        /// </summary>
        internal void OpenProject(string fileName)
        {
            EngineClass engine = EngineClass.OpenProject(fileName);
            if (engine != null)
            {
                Controller.Engine = engine;
                ShowProject();
            }
        }

        /// <summary>
        /// Makes a project on the source given and shows it; a project that is not made leaves the
        /// one shown.
        /// </summary>
        internal void NewProject(SDGProjectInitialization miniProject)
        {
            EngineClass engine = EngineClass.CreateProject(miniProject);
            if (engine != null)
            {
                Controller.Engine = engine;
                ShowProject();
            }
        }

        /// <summary>
        /// Shows the open project (Controller.Engine): its tables in the tree.
        /// </summary>
        internal void ShowProject()
        {
            m_ColumnDetail.SetUpGeneratorFactory(EngineClass.DataGeneratorController);
            m_TableDetail.Visible = m_ColumnDetail.Visible = false;
            m_DatabaseTree.ReloadingProject(Controller.Engine?.Project);
            EnableProjectCommands();
        }

        private void EnableProjectCommands()
        {
            foreach (ToolStripItem command in m_ProjectCommands)
            {
                command.Enabled = Controller.Engine != null;
            }
        }

        /// <summary>
        /// The project configuration dialog (a database, its options and scripts) makes the project
        /// when OK is pressed; a project that is not made keeps the dialog open.
        /// </summary>
        private void NewProject()
        {
            var miniProject = new SDGProjectInitialization(false);
            EngineClass engine = null;
            if (Forms.ProjectConfiguration.ProjectConfiguration.Show(ProjectConfigurationTab.Database, miniProject, false,
                failing => (engine = EngineClass.CreateProject(miniProject)) != null))
            {
                Controller.Engine = engine;
                ShowProject();
            }
        }

        /// <summary>
        /// A project whose schema is read from a scripts folder's CREATE scripts.
        /// </summary>
        private void NewProjectFromScriptsFolder()
        {
            using (var dialog = new FolderBrowserDialog { Description = "Scripts folder", ShowNewFolderButton = false })
            {
                if (dialog.ShowDialog(this) == DialogResult.OK)
                {
                    NewProject(new SDGProjectInitialization(new SnapshotSource(dialog.SelectedPath), false));
                }
            }
        }

        private void OpenProject()
        {
            using (var dialog = new OpenFileDialog { Filter = "Data Generator projects (*.sqlgen)|*.sqlgen|All files|*.*", Title = "Open Project" })
            {
                if (dialog.ShowDialog(this) == DialogResult.OK)
                {
                    OpenProject(dialog.FileName);
                }
            }
        }

        private void SaveProjectAs()
        {
            using (var dialog = new SaveFileDialog { Filter = "Data Generator projects (*.sqlgen)|*.sqlgen", DefaultExt = "sqlgen", FileName = Controller.Engine.ProjectFileName })
            {
                if (dialog.ShowDialog(this) == DialogResult.OK)
                {
                    Controller.Engine.SaveProjectAs(dialog.FileName);
                }
            }
        }

        /// <summary>
        /// Moves every generator's seed by the offset asked for; the selected column's details then
        /// show their new seeds.
        /// </summary>
        private void ChangeAllSeeds()
        {
            using (var changeSeed = new ChangeSeed())
            {
                if (changeSeed.ShowDialog(this) == DialogResult.OK)
                {
                    EngineClass.ChangeAllSeeds(changeSeed.SeedOffset);
                    MarkDirty();
                    if (m_Selection != null)
                    {
                        OnSelectedTableField(this, m_Selection);
                    }
                }
            }
        }

        private void OnSelectedTableField(object sender, TableFieldSelectedEventArgs eventArgs)
        {
            m_Selection = eventArgs;
            m_TableDetail.Visible = eventArgs.SDGTable != null;
            if (eventArgs.SDGTable != null)
            {
                m_TableDetail.ConfigureFieldAndTable(eventArgs.SDGTable, eventArgs.SDGField);
            }
            m_ColumnDetail.Visible = eventArgs.SDGField != null;
            if (eventArgs.SDGField != null)
            {
                m_ColumnDetail.ConfigureFieldAndTable(eventArgs.SDGTable, eventArgs.SDGField);
            }
            SelectedTableField?.Invoke(sender, eventArgs);
        }

        private static void MarkDirty()
        {
            if (Controller.Engine != null)
            {
                Controller.Engine.IsProjectDirty = true;
            }
        }
    }
}
