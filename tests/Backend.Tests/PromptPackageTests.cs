using System;
using System.Collections;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Microsoft.SqlServer.Management.Common;
using Microsoft.SqlServer.Management.UI.VSIntegration.ObjectExplorer;
using Xunit;
using System.Collections.Generic;
using ZalriLio.SharedSSMS;
using ZalriLio.SharedSSMS.Menu;
using ZalriLio.SharedSSMS.ObjectExplorer.Names;
using ZalriLio.SharedSSMS.ObjectExplorer.NodeSelection;
using ZalriLio.SharedSSMS.ObjectExplorer;
using ZalriLio.SharedSSMS.Util;
using ZalriLio.SharedSSMS.VersionSpecific;
using ZalriLio.SqlPrompt.Core.Licensing;
using ZalriLio.SqlPrompt.Metadata.Commands;
using ZalriLio.SqlPrompt.Metadata.Options;
using ZalriLio.SqlPrompt.Shell.Api;
using ZalriLio.SQLPrompt.CommonPackageCommands;
using ZalriLio.SQLPrompt.CommonPackageCommands.ContextMenuCommands;
using ZalriLio.SQLPrompt.CommonPackageCommands.ResultsGridCommands;
using ZalriLio.SQLPrompt.CommonUI.Commands.MenuCommands;
using ZalriLio.SQLPrompt.CommonUI.Editor.ResultsGrid;
using ZalriLio.SQLPrompt.CommonUI.Plugins.Services;
using ZalriLio.SQLPrompt.UsageReporting.UsageData.Capabilities;

namespace Backend.Tests
{
    public class PromptPackageTests
    {
        class ScriptItem : ActionExplorerMenuItemBase
        {
            public override string ItemText => "Script object";
            public override bool AppliesTo(IObjectExplorerNode node) => true;
            protected override void OnAction(IObjectExplorerNode node) { }
        }

        class Node : INodeInformation
        {
            public Node(Node parent, string urn, string name, string uniqueName = null)
            {
                Parent = parent; Context = urn; Name = name; m_UniqueName = uniqueName;
            }
            private readonly string m_UniqueName;
            public INodeInformation Parent { get; }
            public string Context { get; }
            public string Name { get; }
            public string InvariantName => m_UniqueName;
            public string ViewIdentity => null;
            public object Connection { get; set; } = new SqlConnectionInfo("SRV", "sa", "pw") { DatabaseName = "master" };
            public int? FunctionType { get; set; }
            public object this[string propertyName] => propertyName == "UniqueName" ? m_UniqueName : propertyName == "FunctionType" ? (object)FunctionType : null;
            public object GetService(Type serviceType) => null;
        }

        class Item : INavigableItem
        {
            public Item(Node context) { Context = context; }
            public INodeInformation Context { get; }
            public INodeInformation NodeContext => Context;
            public IEnumerable<INavigableItem> GetChildren(ItemScope scope) => new INavigableItem[0];
        }

        class Explorer : IObjectExplorerService
        {
            public class OeTree : TreeView { public Dictionary<string, IExplorerHierarchy> Hierarchies { get; } = new Dictionary<string, IExplorerHierarchy>(); }
            public class Hierarchy : IExplorerHierarchy { public ExplorerHierarchyNode Root { get; set; } }
            internal OeTree TheTree { get; } = new OeTree();
            private OeTree Tree => TheTree;
            public void NewConnection() { }
            public void GetSelectedNodes(out int arraySize, out INodeInformation[] nodes) { arraySize = 0; nodes = new INodeInformation[0]; }
        }

        static ExplorerHierarchyNode TreeNode(string text, string uniqueName, Node parent = null)
        {
            return new ExplorerHierarchyNode(text, new Item(new Node(parent, "Server[@Name='SRV']", text, uniqueName)));
        }

        [Fact]
        public void SelectingADatabaseFocusesItsNodeUnderTheServersDatabasesFolder()
        {
            var explorer = new Explorer();
            var root = TreeNode("SRV", "Server");
            var databases = TreeNode("Databases", "Databases");
            var system = TreeNode("System Databases", "SystemDatabases");
            var master = TreeNode("master", "master");
            system.Nodes.Add(master);
            databases.Nodes.Add(system);
            databases.Nodes.Add(TreeNode("Sales", "Sales"));
            root.Nodes.Add(databases);
            explorer.TheTree.Nodes.Add(root);
            explorer.TheTree.Hierarchies.Add("SRV", new Explorer.Hierarchy { Root = root });
            var connection = new ConnectionProperties { ServerName = "SRV", UserName = "sa", Password = "pw" };

            new ObjectExplorerNodeSelector(new ObjectExplorerTreeNodeProvider2012Plus(explorer))
                .Select(new DatabaseName("SRV", "master"), connection, new NameResolver2012Plus());

            Assert.Same(master, explorer.TheTree.SelectedNode);
        }

        [Fact]
        public void ContextMenuOfANodeGetsTheAddInsItemsOnce()
        {
            var manager = new MenuManager();
            manager.ExplorerMenuItems.Add(new ScriptItem());
            var hierarchy = new HierarchyObject();

            ((IObjectExplorerMenuManager)manager).AddToMenuIfNeeded(hierarchy);
            ((IObjectExplorerMenuManager)manager).AddToMenuIfNeeded(hierarchy);

            var inOrder = hierarchy.GetFieldValue<HierarchyObject, ArrayList>("menuItemsInOrder");
            Assert.Equal(new object[] { manager }, inOrder.Cast<object>().ToArray());
            var items = manager.GetMenuItems();
            Assert.Equal(new[] { "", "Script object", "" }, items.Select(i => i is ToolStripSeparator ? "" : i.Text).ToArray());
        }

        [Fact]
        public void TableNodeUnderADatabaseIsReadAsAnObjectOfThatDatabase()
        {
            var server = new Node(null, "Server[@Name='SRV']", "SRV");
            var databases = new Node(server, server.Context, "Databases", "Databases");
            var database = new Node(databases, "Server[@Name='SRV']/Database[@Name='Sales']", "Sales");
            var tables = new Node(database, database.Context, "Tables", "UserTables");
            var table = new Node(tables, database.Context + "/Table[@Name='Orders' and @Schema='dbo']", "dbo.Orders");

            var node = new ZalriLio.SharedSSMS.VersionSpecific.ObjectExplorer().ParseNodeInformation(table);

            Assert.Equal("Server/Databases/Database/UserTables/Table", node.Path);
            Assert.Equal("Table", node.Type);
            Assert.Equal("Sales", ((IObjectExplorerNodeWithAssociatedConnection)node).ConnectionProperties.DatabaseName);
        }

        [Fact]
        public void ScalarFunctionNodeIsReadAsAScalarValuedFunction()
        {
            var database = new Node(null, "Server[@Name='SRV']/Database[@Name='Sales']", "Sales");
            var functions = new Node(database, database.Context, "Functions", "UserDefinedFunctions");
            var function = new Node(functions, database.Context + "/UserDefinedFunction[@Name='Total' and @Schema='dbo']", "dbo.Total") { FunctionType = 1 };

            var node = new ZalriLio.SharedSSMS.VersionSpecific.ObjectExplorer().ParseNodeInformation(function);

            Assert.Equal(SsmsObjectType.ScalarValuedFunction, ((ZalriLio.SharedSSMS.ObjectExplorer.NodeImplementation.ObjectExplorerNode)node).DatabaseObject.Type);
        }
    }

    /// <summary>
    /// The studio package (053's SqlPromptPackage): started as the studio starts it, with the studio's
    /// services handed in; the licence stand-in refuses.
    /// </summary>
    [Collection("v1 options")]
    public class PromptPackageStartTests
    {
        private sealed class Studio : Ninject.Modules.NinjectModule
        {
            public readonly System.ComponentModel.Design.MenuCommandService Menu = new System.ComponentModel.Design.MenuCommandService(new System.ComponentModel.Design.ServiceContainer());
            public readonly List<string> QueryWindows = new List<string>();
            public override void Load()
            {
                Bind<System.ComponentModel.Design.IMenuCommandService>().ToConstant(Menu);
                Bind<IResultsWindow>().ToConstant(new Grid());
                Bind<IQueryWindowFactory>().ToConstant(new Windows(QueryWindows));
                Bind<IDteAddinServices>().ToConstant((IDteAddinServices)null);
                Bind<IDTECommandExecutor>().ToConstant((IDTECommandExecutor)null);
            }
        }

        private sealed class Windows : IQueryWindowFactory
        {
            private readonly List<string> m_Scripts;
            public Windows(List<string> scripts) { m_Scripts = scripts; }
            public void OpenNewQueryWindow(string initialScript, string title, ZalriLio.SqlPrompt.Metadata.Engine.ConnectionProperties connectionProperties) => m_Scripts.Add(initialScript);
        }

        private sealed class Licensed : ILicensingStatus
        {
            public event Action LicenseChanged { add { } remove { } }
            public bool IsEnabled => true;
            public bool IsActivated => true;
            public Edition Edition => Edition.Full;
        }

        private sealed class Grid : IResultsWindow
        {
            public ZalriLio.SqlPrompt.Metadata.Engine.ConnectionProperties GetConnectionProperties() => null;
            public IEnumerable<ResultsGridSelection> GetSelections()
            {
                var schema = new System.Data.DataTable();
                foreach (var name in new[] { "BaseColumnName", "DataTypeName" })
                    schema.Columns.Add(name, typeof(string));
                foreach (var name in new[] { "ColumnSize", "NumericPrecision", "NumericScale" })
                    schema.Columns.Add(name, typeof(int));
                schema.Rows.Add("Id", "int", 4, 10, 0);
                yield return new ResultsGridSelection(1, 1, 1, 2, new[] { 0 }, schema, (column, row) => new ResultsGridCell(column, row) { CellData = (int)row * 10 });
            }
        }

        private static (SqlPromptPackage, Studio, CommandIdFactory) Start()
        {
            var studio = new Studio();
            var package = new SqlPromptPackage(studio);
            typeof(Microsoft.VisualStudio.Shell.Package).GetMethod("Initialize", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).Invoke(package, null);
            return (package, studio, new CommandIdFactory(new PackageGuids()));
        }

        private static bool Visible(System.ComponentModel.Design.MenuCommand command) => (command.OleStatus & 0x10) == 0 && command.Visible;

        [Fact]
        public void StartAddsEachCommandToTheStudiosMenuAndTheLicenceHidesTheGatedOnes()
        {
            var (package, studio, ids) = Start();
            Assert.Equal(Edition.TrialExpired, Ninject.ResolutionExtensions.Get<ILicensingStatus>(package.Kernel).Edition);
            Assert.True(Visible(studio.Menu.FindCommand(ids.ExpiredMenu)));
            Assert.False(Visible(studio.Menu.FindCommand(ids.Menu)));
            Assert.False(Visible(studio.Menu.FindCommand(ids.CopyAsInClause)));
            Assert.NotNull(studio.Menu.FindCommand(ids.ScriptAsInsert));
            Assert.True(Visible(studio.Menu.FindCommand(ids.ForCommonCommand(CommonCommandNames.ShowCheckForUpdates))));
        }

        [Fact]
        public void VerboseLoggingFromThePackageIsTickedOnceRunAndKeptInTheLogThePackageBegan()
        {
            // As in a fresh studio: no log begun, log4net unconfigured.
            typeof(ZalriLio.SqlPrompt.Metadata.Logging.LogService).GetField("s_Instance", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static).SetValue(null, null);
            log4net.LogManager.ResetConfiguration();
            var (_, studio, ids) = Start();
            Assert.True(File.Exists(log4net.LogManager.GetRepository().GetAppenders().OfType<log4net.Appender.FileAppender>().Single().File));
            var command = studio.Menu.FindCommand(ids.ForCommonCommand(CommonCommandNames.VerboseLogging));
            var was = (command.OleStatus & 4) != 0;
            command.Invoke();
            try
            {
                Assert.Equal(!was, (command.OleStatus & 4) != 0);
                var configuration = System.Xml.Linq.XDocument.Parse(File.ReadAllText(Path.Combine(ZalriLio.SqlPrompt.Metadata.StorageFolders.GetOptionsFolderPath(), "LoggingConfiguration.xml")));
                Assert.Equal(was ? "INFO" : "DEBUG", configuration.Root.Element("root").Element("level").Attribute("value").Value);
            }
            finally
            {
                if ((command.OleStatus & 4) != 0 != was)
                    command.Invoke();
            }
        }

        [Fact]
        public void CheckForUpdatesFromThePackageShowsTheUpdatePopup()
        {
            var (_, studio, ids) = Start();
            studio.Menu.FindCommand(ids.ForCommonCommand(CommonCommandNames.ShowCheckForUpdates)).Invoke();
            var popup = Application.OpenForms.Cast<Form>().SingleOrDefault(f => f.Text == "SQL Prompt - Check for Updates");
            Assert.NotNull(popup);
            popup.Close();
        }

        private static int[] Ticked(Studio studio, CommandIdFactory ids) => Enumerable.Range(0, OleCommandSetActiveStyle.c_NumSetStyleCommands)
            .Where(i => (studio.Menu.FindCommand(ids.ForFormattingMenu(i)).OleStatus & 4) != 0).ToArray();

        [Fact]
        public void AStyleSlotSetsTheActiveStyleAndAloneIsTickedThenAndAfterARestart()
        {
            var (package, studio, ids) = Start();
            var was = Assert.Single(Ticked(studio, ids));
            var slot = studio.Menu.FindCommand(ids.ForFormattingMenu(was == 1 ? 2 : 1));
            Assert.True(Visible(slot));
            slot.Invoke();
            try
            {
                Assert.Equal(((Microsoft.VisualStudio.Shell.OleMenuCommand)slot).Text, Ninject.ResolutionExtensions.Get<global::Format.Engine.Styles.IActiveStyleTracker>(package.Kernel).GetActiveStyle().Name);
                Assert.Equal(new[] { slot.CommandID.ID - 101 }, Ticked(studio, ids));
                Assert.Equal(new[] { slot.CommandID.ID - 101 }, Ticked(Start().Item2, ids));
            }
            finally
            {
                studio.Menu.FindCommand(ids.ForFormattingMenu(was)).Invoke();
            }
        }

        [Fact]
        public void TheHostListsThePackagesCommandsAndRefusesAnUnknownId()
        {
            var rows = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName() + ".csv");
            File.WriteAllText(rows, "Id,Name\n1,Ann\n");
            var exe = Path.GetFullPath(Path.Combine(Path.GetDirectoryName(typeof(PromptPackageStartTests).Assembly.Location),
                "../../../../../programs/EditorAddinHost/bin/Debug/net48/EditorAddinHost.exe"));
            try
            {
                using (var host = Process.Start(new ProcessStartInfo("mono", "\"" + exe + "\" --package \"" + rows + "\" Nope:1") { UseShellExecute = false, RedirectStandardOutput = true }))
                {
                    var output = host.StandardOutput.ReadToEnd();
                    host.WaitForExit();
                    Assert.Contains("Command CommonCommands:2: Check for Updates", output);
                    Assert.Equal(65, host.ExitCode);
                }
            }
            finally
            {
                File.Delete(rows);
            }
        }

        [Fact]
        public void BehindTheLicenceAGridIsCopiedAsAnInClauseAndScriptedAsInserts()
        {
            var scripts = new List<string>();
            var options = new PackageOptions(ZalriLio.SqlPrompt.Options.SqlPromptOptions.Load(), new Licensed());
            var copy = new OleCommandCopyAsInClause(options, new Grid(), new PackageGuids());
            var insert = new OleCommandScriptAsInsert(options, new Windows(scripts), new Grid(), null, new PackageGuids(), new CapabilityUsagePersister());
            Assert.True(Visible(copy) && Visible(insert));
            copy.Invoke();
            insert.Invoke();
            var nl = Environment.NewLine;
            Assert.Equal("IN" + nl + "(" + nl + "10," + nl + "20" + nl + ")" + nl, Clipboard.GetText());
            Assert.Contains("INSERT", Assert.Single(scripts));
        }
    }
}
