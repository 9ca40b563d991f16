using System;
using System.Drawing;
using System.Windows.Forms;
using ZalriLio.LogRescue.Engine;
using ZalriLio.LogRescue.Engine.Helpers;
using ZalriLio.LogRescue.Project;
using ZalriLio.LogRescue.Search;
using ZalriLio.LogRescue.UI;

namespace LogRecovery
{
    /// <summary>
    /// The program's main window (in no file: written for this build): it hosts 067's results view
    /// (ResultsForm) and opens its dialogs: the undo and redo wizards, the search, the project
    /// files, the backup files and the about box. Below the results, the selected operation's field
    /// values and their comparison (EntryView).
    /// </summary>
    internal class MainWindow : Form
    {
        private readonly ResultsForm m_Results = new ResultsForm();
        private readonly EntryView m_Entry = new EntryView();
        private readonly StatusStrip m_Status = new StatusStrip();
        private readonly ToolStripStatusLabel m_StatusText = new ToolStripStatusLabel();
        private RecoveryProject m_Project = new RecoveryProject();

        public MainWindow(string entriesFile)
        {
            Text = "Log Recovery";
            ClientSize = new Size(900, 700);
            Icon = Messages.Icon;
            MenuStrip menu = new MenuStrip();
            ToolStripMenuItem file = new ToolStripMenuItem("&File");
            file.DropDownItems.Add("Open &Log Entries...", null, delegate { OpenEntries(); });
            file.DropDownItems.Add("&Open Project...", null, delegate { OpenProject(null); });
            file.DropDownItems.Add("&Save Project...", null, delegate { ProjectFileService.SaveProject(this, m_Project, "Save Project", false); });
            file.DropDownItems.Add("&Backup Files...", null, delegate { ShowBackupFiles(); });
            file.DropDownItems.Add("E&xit", null, delegate { Close(); });
            ToolStripMenuItem actions = new ToolStripMenuItem("&Actions");
            actions.DropDownItems.Add("&Undo Wizard...", null, delegate { RunWizard(true); });
            actions.DropDownItems.Add("&Redo Wizard...", null, delegate { RunWizard(false); });
            actions.DropDownItems.Add("&Find...", null, delegate { Find(AskText("Find", "Text to find in the log operations:")); });
            actions.DropDownItems.Add("&Group by Table", null, delegate { m_Results.GroupByTableColumn(); });
            actions.DropDownItems.Add("&Remove Grouping", null, delegate { m_Results.RemoveGrouping(); });
            ToolStripMenuItem help = new ToolStripMenuItem("&Help");
            help.DropDownItems.Add("&About", null, delegate { using (AboutBox about = new AboutBox()) about.ShowDialog(this); });
            menu.Items.AddRange(new ToolStripItem[] { file, actions, help });
            m_Status.Items.Add(m_StatusText);
            m_Results.Dock = DockStyle.Fill;
            m_Results.ContentRefreshed += delegate { ShowCounts(); };
            m_Results.DataChanged += delegate { ShowCounts(); };
            m_Results.ExtractSelected += m_Entry.OnExtractSelected;
            m_Entry.Navigate += m_Results.HandleNavigate;
            m_Entry.Dock = DockStyle.Bottom;
            m_Entry.Height = 260;
            Splitter splitter = new Splitter();
            splitter.Dock = DockStyle.Bottom;
            Controls.Add(m_Results);
            Controls.Add(splitter);
            Controls.Add(m_Entry);
            Controls.Add(m_Status);
            Controls.Add(menu);
            MainMenuStrip = menu;
            ShowCounts();
            if (entriesFile != null)
                Load += delegate { LoadEntries(entriesFile); };
        }

        internal ResultsForm Results
        {
            get { return m_Results; }
        }

        internal EntryView Entry
        {
            get { return m_Entry; }
        }

        internal RecoveryProject Project
        {
            get { return m_Project; }
        }

        private void ShowCounts()
        {
            m_StatusText.Text = m_Results.Extracts == null ? "No log entries opened."
                : string.Format("{0} log operations, {1} ticked", m_Results.ExtractCount, m_Results.SelectedCount);
        }

        private void OpenEntries()
        {
            using (OpenFileDialog dialog = new OpenFileDialog())
            {
                dialog.Filter = "Log entries (*.txt)|*.txt|All files (*.*)|*.*";
                if (dialog.ShowDialog(this) == DialogResult.OK)
                    LoadEntries(dialog.FileName);
            }
        }

        /// <summary>
        /// Shows a file's log entries, all of them (the engine's filter is open).
        /// </summary>
        internal bool LoadEntries(string path)
        {
            LogEngine engine;
            try
            {
                engine = LogEntriesFile.Load(path);
            }
            catch (Exception ex)
            {
                RescueUtilities.ShowError(ex);
                return false;
            }
            m_Project.ConnectionProperties = engine.ConnectionProperties;
            m_Results.ApplyExtracts(engine, new FilteredLogEntryExtractList(engine.GetFilteredLogEntryExtracts()), false);
            return true;
        }

        internal RecoveryProject OpenProject(string path)
        {
            RecoveryProject project = path == null ? ProjectFileService.PromptLoadProject(this, "Open Project")
                : ProjectFileService.LoadProject(this, path);
            if (project != null)
                m_Project = project;
            return project;
        }

        private void ShowBackupFiles()
        {
            using (BackupFilesDialog dialog = new BackupFilesDialog())
            {
                dialog.Chooser.SetBackupFiles(m_Project.BackupFiles);
                dialog.ShowDialog(this);
            }
        }

        /// <summary>
        /// Opens the undo or redo wizard over the ticked log operations.
        /// </summary>
        internal bool RunWizard(bool isUndo)
        {
            if (m_Results.Extracts == null || m_Results.SelectedCount == 0)
            {
                MessageBox.Show(this, "Tick the log operations to " + (isUndo ? "undo" : "redo") + " first.", Text, MessageBoxButtons.OK, MessageBoxIcon.Information);
                return false;
            }
            return m_Results.ShowSearchDialog(isUndo);
        }

        /// <summary>
        /// Searches the shown log operations' tables and values; the matches are flagged as found
        /// (UserFindSelected) and ticked, the ticked count is taken again, and the first is shown.
        /// </summary>
        internal int Find(string text)
        {
            if (text == null || m_Results.Engine == null)
                return 0;
            Finder finder = new Finder();
            LogEntryExtract first = null;
            finder.MatchFound += delegate(object sender, FindEventArgs e) { if (first == null) first = e.Extract; e.Extract.UserSelected = true; };
            try
            {
                m_Results.Engine.ClearUserFindSelectedFlags();
                finder.Find(m_Results.Engine, m_Results.Extracts, new StringSearchQuery(text));
            }
            catch (Exception ex)
            {
                RescueUtilities.ShowError(ex);
                return 0;
            }
            m_Results.ApplyExtracts(m_Results.Engine, m_Results.Extracts, false);
            if (first != null)
            {
                // NavigateToExtract only brings the row into view and raises no row change: the
                // entry view is told here.
                m_Results.NavigateToExtract(first);
                m_Results.OnExtractSelected(new ExtractSelectedEventArgs(first, m_Results.Engine, false));
            }
            m_StatusText.Text = string.Format("{0} found for '{1}'", finder.MatchesFound, text);
            return finder.MatchesFound;
        }

        private string AskText(string title, string prompt)
        {
            using (Form dialog = new Form())
            {
                TextBox box = new TextBox();
                Label label = new Label();
                Button ok = new Button();
                dialog.Text = title;
                dialog.ClientSize = new Size(360, 90);
                dialog.FormBorderStyle = FormBorderStyle.FixedDialog;
                label.SetBounds(8, 8, 340, 18);
                label.Text = prompt;
                box.SetBounds(8, 30, 340, 20);
                ok.SetBounds(272, 58, 76, 24);
                ok.Text = "OK";
                ok.DialogResult = DialogResult.OK;
                dialog.Controls.AddRange(new Control[] { label, box, ok });
                dialog.AcceptButton = ok;
                return dialog.ShowDialog(this) == DialogResult.OK ? box.Text : null;
            }
        }
    }
}
