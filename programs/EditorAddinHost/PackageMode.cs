// The host's --package mode: what the management studio does for the add-in's package. It hands the
// package its services (a menu command service, its query windows under 050's query window factory, the results grid of the rows
// given, the add-in's DTE services as the older entry gives them, a command executor), loads it
// (Initialize, as SetSite does), lists the visible commands with their ids and runs the one named by id or caption.
using System;
using System.Collections.Generic;
using System.ComponentModel.Design;
using System.Data;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Microsoft.VisualStudio.Shell;
using Microsoft.VisualStudio.Shell.Interop;
using Ninject;
using Ninject.Modules;
using ZalriLio.SqlPrompt.Metadata.Engine;
using ZalriLio.SqlPrompt.Shell.Api;
using ZalriLio.SQLPrompt.CommonPackageCommands;
using ZalriLio.SQLPrompt.CommonUI.Commands.MenuCommands;
using ZalriLio.SQLPrompt.CommonUI.Editor.ResultsGrid;
using ZalriLio.SQLPrompt.CommonUI.Plugins.Services;

namespace EditorAddinHost
{
    internal static class PackageMode
    {
        // Usage: EditorAddinHost.exe --package <rows.csv> ["<command id or caption>"]
        public static int Run(string[] args)
        {
            if (args.Length < 1 || !File.Exists(args[0]))
            {
                Console.Error.WriteLine("usage: EditorAddinHost --package <rows.csv> [\"<command id or caption>\"]");
                return 64;
            }
            var form = new Form { Text = "Results - " + Path.GetFileName(args[0]), Width = 640, Height = 360 };
            var grid = new DataGridView { Dock = DockStyle.Fill, DataSource = Rows(args[0]), AllowUserToAddRows = false };
            form.Controls.Add(grid);
            form.CreateControl();
            grid.CreateControl();
            grid.SelectAll();

            var host = new Host(form, "Query.sql", "");
            var connect = new ZalriLio.SQLPrompt.SSMSUI.Connect();
            Array custom = new object[0];
            connect.OnConnection(host.Dte, default(Extensibility.ext_ConnectMode), null, ref custom);

            var studio = new Studio(new GridResults(grid), connect);
            var package = new SqlPromptPackage(studio);
            // The studio's SetSite first sets the shell's global provider, which asks WPF's dispatcher (Mono has no
            // WPF); the host then calls the Initialize SetSite would call.
            typeof(Package).GetMethod("Initialize", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).Invoke(package, null);

            var names = typeof(IPackageGuids).GetProperties().ToDictionary(p => (Guid)p.GetValue(package.Kernel.Get<IPackageGuids>()), p => p.Name.Replace("SQLPrompt", "").Replace("Guid", ""));
            string Id(MenuCommand c) => names[c.CommandID.Guid] + ":" + c.CommandID.ID;
            string Caption(MenuCommand c) => ((OleMenuCommand)c).Text?.Replace("&", "") ?? c.GetType().Name.Replace("OleCommand", "");
            var visible = studio.Menu.Commands.Where(c => (c.OleStatus & 0x10) == 0 && c.Visible).ToList();
            foreach (var command in visible)
                Console.WriteLine("Command " + Id(command) + ": " + Caption(command) + (command.Enabled ? "" : " (disabled)") + (command.Checked ? " [ticked]" : ""));

            if (args.Length > 1)
            {
                var command = visible.FirstOrDefault(c => Id(c) == args[1] || Caption(c) == args[1]);
                if (command == null)
                {
                    Console.Error.WriteLine("No visible command \"" + args[1] + "\" in this package");
                    return 65;
                }
                command.Invoke();
                var end = DateTime.Now.AddSeconds(5);
                while (DateTime.Now < end && Application.OpenForms.Count < 2)
                    Application.DoEvents();
                Console.WriteLine("Ran " + Caption(command) + ((command.OleStatus & 0x4) != 0 ? "; now ticked" : ""));
                if (Clipboard.ContainsText())
                    Console.WriteLine("Clipboard:" + Environment.NewLine + Clipboard.GetText());
                foreach (var popup in Application.OpenForms.Cast<Form>().Where(f => f != form).ToList())
                {
                    end = DateTime.Now.AddSeconds(10);
                    while (DateTime.Now < end && popup.Controls[0].Text.StartsWith("Checking"))
                        Application.DoEvents();
                    Console.WriteLine(popup.Text + ": " + popup.Controls[0].Text);
                }
            }
            form.Shown += (s, e) => grid.SelectAll();
            Application.Run(form);
            return 0;
        }

        private static DataTable Rows(string path)
        {
            var lines = File.ReadAllLines(path).Where(l => l.Trim() != "").Select(l => l.Split(',')).ToList();
            var table = new DataTable();
            foreach (var name in lines[0])
                table.Columns.Add(name.Trim());
            foreach (var row in lines.Skip(1))
                table.Rows.Add(row.Select(v => (object)v.Trim()).ToArray());
            return table;
        }

        /// <summary>
        /// Stand-in for the studio's part: the services it hands the package.
        /// </summary>
        private sealed class Studio : NinjectModule
        {
            private readonly IResultsWindow m_Results;
            private readonly IDteAddinServices m_Dte;

            public Studio(IResultsWindow results, IDteAddinServices dte)
            {
                m_Results = results;
                m_Dte = dte;
            }

            public ListedMenuCommandService Menu { get; } = new ListedMenuCommandService();

            public override void Load()
            {
                Bind<IMenuCommandService>().ToConstant(Menu);
                Bind<IResultsWindow>().ToConstant(m_Results);
                Bind<IDteAddinServices>().ToConstant(m_Dte);
                Bind<IQueryWindowManager>().To<QueryWindows>();
                Bind<IQueryWindowFactory>().To<ZalriLio.SQLPrompt.CommonUI.SsmsQueryWindowFactory>();
                Bind<IDTECommandExecutor>().To<CommandExecutor>();
            }
        }

        /// <summary>
        /// The studio's menu command service, keeping the order commands were added in.
        /// </summary>
        private sealed class ListedMenuCommandService : MenuCommandService
        {
            public ListedMenuCommandService() : base(new ServiceContainer())
            {
            }

            public List<OleMenuCommand> Commands { get; } = new List<OleMenuCommand>();

            public override void AddCommand(MenuCommand command)
            {
                base.AddCommand(command);
                Commands.Add((OleMenuCommand)command);
            }
        }

        // The studio's query windows: the host prints a new one once its script is written.
        private sealed class QueryWindows : IQueryWindowManager
        {
            public TextWriter CreateNewQueryWindow(ConnectionProperties connectionProperties, string title, Control control)
            {
                Console.WriteLine("New query window \"" + title + "\":");
                return new StringWriter();
            }

            public void MarkAsSaved(TextWriter queryWindowWriter) => Console.WriteLine(queryWindowWriter);

            public bool ToolWindowSelected() => false;
        }

        private sealed class CommandExecutor : IDTECommandExecutor
        {
            public void ExecuteCommand(string commandName) => Console.WriteLine("Studio command: " + commandName);
        }

        /// <summary>
        /// The results grid: its selected cells as one rectangle, the columns' types read from their
        /// values (a column of whole numbers is int, any other nvarchar).
        /// </summary>
        private sealed class GridResults : IResultsWindow
        {
            private readonly DataGridView m_Grid;

            public GridResults(DataGridView grid)
            {
                m_Grid = grid;
            }

            public ConnectionProperties GetConnectionProperties() => null;

            public IEnumerable<ResultsGridSelection> GetSelections()
            {
                var cells = m_Grid.SelectedCells.Cast<DataGridViewCell>().ToList();
                if (cells.Count == 0)
                    yield break;
                var table = (DataTable)m_Grid.DataSource;
                var schema = new DataTable();
                foreach (var name in new[] { "BaseColumnName", "DataTypeName" })
                    schema.Columns.Add(name, typeof(string));
                foreach (var name in new[] { "ColumnSize", "NumericPrecision", "NumericScale" })
                    schema.Columns.Add(name, typeof(int));
                foreach (DataColumn column in table.Columns)
                {
                    var whole = table.Rows.Cast<DataRow>().All(r => int.TryParse((string)r[column], out _));
                    schema.Rows.Add(column.ColumnName, whole ? "int" : "nvarchar", whole ? 4 : 100, whole ? 10 : 0, 0);
                }
                int left = cells.Min(c => c.ColumnIndex), top = cells.Min(c => c.RowIndex);
                int width = cells.Max(c => c.ColumnIndex) - left + 1, height = cells.Max(c => c.RowIndex) - top + 1;
                yield return new ResultsGridSelection(left + 1, top + 1, width, height, Enumerable.Range(0, table.Columns.Count).ToArray(), schema,
                    (column, row) => new ResultsGridCell(column, row) { CellData = Value(table.Rows[(int)row - 1], column) });
            }

            private static object Value(DataRow row, ResultsGridColumn column)
            {
                var text = (string)row[column.UnescapedName];
                return int.TryParse(text, out var number) ? (object)number : text;
            }
        }
    }
}
