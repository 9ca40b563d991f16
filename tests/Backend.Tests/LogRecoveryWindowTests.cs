extern alias LogRecoveryProgram;
using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Xunit;
using ZalriLio.LogRescue.Backup;
using ZalriLio.LogRescue.UI;
using ZalriLio.SqlServer.SharedGUI.Forms.DifferenceViewer;
using ZalriLio.LogRescue.Scripting;
using ZalriLio.SQL.Shared;
using MainWindow = LogRecoveryProgram::LogRecovery.MainWindow;
using LogEntriesFile = LogRecoveryProgram::LogRecovery.LogEntriesFile;
using BackupFilesDialog = LogRecoveryProgram::LogRecovery.BackupFilesDialog;

namespace Backend.Tests
{
    /// <summary>
    /// The log recovery program's main window (programs/LogRecovery) over an entries file made here:
    /// the results view shows and ticks the log operations, the status bar counting the ticked ones,
    /// the selected operation's values are compared, the undo wizard waits for a
    /// ticked operation, the search ticks the matches, the backup files chosen are
    /// kept in the project, Help > About shows the about box.
    /// </summary>
    public class LogRecoveryWindowTests : IDisposable
    {
        private readonly string m_File = Path.Combine(Path.GetTempPath(), "lrw-" + Guid.NewGuid().ToString("N") + ".txt");

        public LogRecoveryWindowTests()
        {
            File.WriteAllText(m_File,
                "2026-03-01 09:15:00\tzoe\tdbo.Orders\tInsert\titem=>teapot\n" +
                "2026-03-01 09:20:00\tadam\tdbo.Customers\tDelete\tname=Ann Smith>\n" +
                "2026-03-01 10:02:00\tadam\tdbo.Orders\tUpdate\titem=teapot>kettle\n");
        }

        public void Dispose()
        {
            File.Delete(m_File);
        }

        /// <summary>
        /// The window opens the file's operations in ResultsForm, which ticks them all.
        /// </summary>
        [Fact]
        public void MainWindowShowsTheOperationsInTheResultsView()
        {
            using (var window = new MainWindow(null))
            {
                window.Show();
                Assert.True(window.LoadEntries(m_File));
                Assert.Equal(3, window.Results.ExtractCount);
                Assert.Equal("dbo.Customers", window.Results.Engine.TableIDToName(window.Results.Extracts[1].TableID));
                window.Results.CheckAllRows();
                Assert.Equal(3, window.Results.SelectedCount);
                Assert.True(window.Results.Extracts[2].UserSelected);
                Assert.Equal("3 log operations, 3 ticked", window.Controls.OfType<StatusStrip>().Single().Items[0].Text);
            }
        }

        /// <summary>
        /// The operation selected in the results view shows its fields below, a text field's
        /// values are compared as text and a binary field's as bytes; Back and Forward walk the
        /// operations shown.
        /// </summary>
        [Fact]
        public void SelectedOperationsValuesAreComparedWithBackAndForward()
        {
            File.AppendAllText(m_File, "2026-03-01 11:00:00\tadam\tdbo.Photos\tUpdate\tthumb=0x0102>0x01FF\n");
            using (var window = new MainWindow(null))
            {
                window.Show();
                window.LoadEntries(m_File);
                var results = window.Results;
                results.OnExtractSelected(new ExtractSelectedEventArgs(results.Extracts[2], results.Engine, false));
                Assert.Equal("'kettle'", window.Entry.Fields.Items[0].SubItems[2].Text);
                Assert.IsType<TextComparison>(Shown(window.Entry.Viewer));

                results.OnExtractSelected(new ExtractSelectedEventArgs(results.Extracts[3], results.Engine, false));
                Assert.IsType<CompositeComparisonControl>(Shown(window.Entry.Viewer));
                Assert.Equal("0x01FF", window.Entry.Fields.Items[0].SubItems[2].Text);

                window.Entry.Back();
                Assert.Same(results.Extracts[2], window.Entry.Extract);
                Assert.False(window.Entry.CanGoBack);
                window.Entry.Forward();
                Assert.Same(results.Extracts[3], window.Entry.Extract);
            }
        }

        /// <summary>
        /// The filter: the table column's filter box lists the engine's tables; the table
        /// chosen leaves only its operations, "(All)" (no value) shows every one again.
        /// </summary>
        [Fact]
        public void TableChosenInTheColumnFilterLeavesOnlyItsOperations()
        {
            using (var window = new MainWindow(null))
            {
                window.Show();
                window.LoadEntries(m_File);
                var results = window.Results;
                var table = (ZalriLio.LogRescue.Grid.Column)Member(results, "mTableColumn");
                Assert.True(table.CanFilter);
                // What the grid raises when the column's drop-down is opened and a value chosen.
                var dropDown = new ZalriLio.LogRescue.Grid.DropDownEventArgs(table);
                Member(results, "lightweightGrid1_DropDown", null, dropDown);
                object orders = dropDown.Values.Cast<object>().Single(v => v.ToString() == "dbo.Orders");
                Member(results, "lightweightGrid1_Filter", null, new ZalriLio.LogRescue.Grid.FilterEventArgs(table, orders));
                Assert.Equal(2, results.ExtractCount);
                Assert.True(results.HasFilter);
                Member(results, "lightweightGrid1_Filter", null, new ZalriLio.LogRescue.Grid.FilterEventArgs(table, null));
                Assert.Equal(3, results.ExtractCount);
            }
        }

        private static object Member(object owner, string name, params object[] args)
        {
            const System.Reflection.BindingFlags flags = System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance;
            return args.Length == 0 ? owner.GetType().GetField(name, flags).GetValue(owner)
                : owner.GetType().GetMethod(name, flags).Invoke(owner, args);
        }

        private static Control Shown(Control viewer)
        {
            return viewer.Controls.Cast<Control>().Single(c => c.Visible);
        }

        /// <summary>
        /// With no operation ticked the results view opens no wizard; for the ticked ones the
        /// wizard's script (ScriptingFactory, as its BuildScript makes it) undoes them newest first.
        /// </summary>
        [Fact]
        public void UndoScriptReversesTheTickedOperationsNewestFirst()
        {
            using (var window = new MainWindow(null))
            {
                window.Show();
                window.LoadEntries(m_File);
                Assert.False(window.Results.ShowSearchDialog(true));

                window.Results.CheckAllRows();
                using (var block = new ExecutionBlock())
                {
                    ISqlScript script = ScriptingFactory.CreateScript(SqlServerVersion.Sql2000, window.Results.Engine, new ConnectionOptions(), ScriptType.Undo, block);
                    script.BeginTransaction();
                    script.AddSQL(window.Results.Extracts);
                    script.CommitTransaction();
                    script.EndScript();

                    string sql = block.GetString();
                    int update = sql.IndexOf("UPDATE [adam].[dbo.Orders] SET [item] = 'teapot' WHERE [item] = 'kettle'");
                    int insert = sql.IndexOf("INSERT INTO [adam].[dbo.Customers] ( [name] ) VALUES ( 'Ann Smith' )");
                    int delete = sql.IndexOf("DELETE FROM [zoe].[dbo.Orders] WHERE [item] = 'teapot'");
                    Assert.True(update > 0 && insert > update && delete > insert, sql);
                    Assert.Equal(3, script.Summary.OperationCount);
                }
            }
        }

        /// <summary>
        /// A script block reads back while still being written, and saving it with the append
        /// encoding keeps what the file already held.
        /// </summary>
        [Fact]
        public void ScriptBlockReadsBackAndAppendsToAnExistingFile()
        {
            using (var block = new ExecutionBlock())
            {
                block.AddBatch("SELECT 1");
                Assert.Contains("SELECT 1", block.GetString());

                File.WriteAllText(m_File, "-- kept\r\n");
                new BlockSaver(m_File, EncodingType.UTF8AndAppend, block).SaveToFile();
                string saved = File.ReadAllText(m_File);
                Assert.StartsWith("-- kept", saved);
                Assert.Contains("SELECT 1", saved);
            }
        }

        /// <summary>
        /// The search finds the operations whose values hold the text, in any case, and ticks them.
        /// </summary>
        [Fact]
        public void FindMarksTheOperationsHoldingTheText()
        {
            using (var window = new MainWindow(null))
            {
                window.Show();
                window.LoadEntries(m_File);
                Assert.Equal(2, window.Find("TEAPOT"));
                Assert.True(window.Results.Extracts[0].UserFindSelected);
                Assert.False(window.Results.Extracts[1].UserFindSelected);
                Assert.True(window.Results.Extracts[2].UserFindSelected);
                Assert.Same(window.Results.Extracts[0], window.Entry.Extract);
                Assert.True(window.Results.Extracts[2].UserSelected);
                Assert.False(window.Results.Extracts[1].UserSelected);
                Assert.Equal(2, window.Results.SelectedCount);
            }
        }

        /// <summary>
        /// The backup files chosen in File > Backup Files are the project's, so Save Project
        /// writes them and, once the project is opened again, Backup Files lists them.
        /// </summary>
        [Fact]
        public void BackupFilesChosenAreSavedWithTheProjectAndListedWhenItIsOpened()
        {
            string project = Path.ChangeExtension(m_File, ".slr");
            string[] chosen = { Path.ChangeExtension(m_File, ".sqb"), Path.ChangeExtension(m_File, ".trn") };
            string[] listed = null;
            try
            {
                using (var window = new MainWindow(null))
                {
                    window.Show();
                    WhileShown<BackupFilesDialog>(MenuItem(window, 0, "&Backup Files..."), dialog =>
                    {
                        foreach (string file in chosen)
                            dialog.Chooser.GetBackupFiles().Add(new BackupFile(file));
                    });
                    window.Project.Filename = project;
                    Assert.True(ProjectFileService.SaveProject(window, window.Project, "Save Project", false));
                    Assert.NotNull(window.OpenProject(project));
                    WhileShown<BackupFilesDialog>(MenuItem(window, 0, "&Backup Files..."), dialog =>
                        listed = dialog.Chooser.GetBackupFiles().Cast<BackupFile>().Select(f => f.Filename).ToArray());
                }
                Assert.Equal(chosen, listed);
            }
            finally
            {
                File.Delete(project);
            }
        }

        /// <summary>
        /// Help > About shows the about box, laid out by its .resx.
        /// </summary>
        [Fact]
        public void HelpAboutShowsTheAboutBox()
        {
            string title = null;
            using (var window = new MainWindow(null))
            {
                window.Show();
                WhileShown<AboutBox>(MenuItem(window, 2, "&About"), about => title = about.Text);
            }
            Assert.Equal("About", title);
        }

        private static ToolStripItem MenuItem(MainWindow window, int menu, string text)
        {
            return ((ToolStripMenuItem)window.MainMenuStrip.Items[menu]).DropDownItems.Cast<ToolStripItem>().Single(i => i.Text == text);
        }

        /// <summary>
        /// Clicks the menu item, which shows a dialog of type T; once the dialog is up it is handed to
        /// look, then closed.
        /// </summary>
        private static void WhileShown<T>(ToolStripItem item, Action<T> look) where T : Form
        {
            using (var timer = new Timer())
            {
                timer.Interval = 50;
                timer.Tick += delegate
                {
                    T dialog = Application.OpenForms.OfType<T>().FirstOrDefault();
                    if (dialog == null)
                        return;
                    timer.Stop();
                    look(dialog);
                    dialog.Close();
                };
                timer.Start();
                item.PerformClick();
            }
        }
    }
}
