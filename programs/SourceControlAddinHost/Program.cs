// The example host of the source-control add-in: it does only what the management studio does on start.
// It builds the add-in's kernel through 058's DependencyInjectionSetup, handing in the studio's part as one
// module (a stand-in automation object, session, command bars and the tool window that holds the main pane),
// creates ConnectedSsmsAddIn from the kernel, calls OnStartupComplete and looks up the Object Explorer command
// named on the command line (with no server connected, none can run). The stand-ins answer only the calls the add-in makes.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Runtime.Remoting;
using System.Runtime.Remoting.Messaging;
using System.Runtime.Remoting.Proxies;
using System.Windows.Forms;
using EnvDTE;
using Microsoft.SqlServer.Management.UI.VSIntegration.ObjectExplorer;
using Microsoft.VisualStudio.OLE.Interop;
using Ninject.Modules;
using ZalriLio.SQLSourceControl.CommonUI;
using ZalriLio.SQLSourceControl.CommonUI.Controls;
using ZalriLio.SQLSourceControl.CommonUI.ErrorHandling;
using ZalriLio.SQLSourceControl.CommonUI.Initialization;
using ZalriLio.SQLSourceControl.CommonUI.Menus;
using ZalriLio.SQLSourceControl.CommonUI.Ssms;
using ZalriLio.SQLSourceControl.Engine.Diff.ObjectExplorerState;
using ZalriLio.SQLSourceControl.Engine.Interfaces.ChangeNotification;
using ZalriLio.SQLSourceControl.Engine.Interfaces.Database;
using ZalriLio.SQLSourceControl.Engine.Interfaces.Ssms.ObjectExplorer;
using ZalriLio.SQLSourceControl.Engine.Model.Comparison;
using ZalriLio.SQLSourceControl.Engine.Utils.NinjectExtensions;
using ZalriLio.SQLSourceControl.Logging;

namespace SourceControlAddinHost
{
    internal static class Program
    {
        // Usage: SourceControlAddinHost.exe ["<Object Explorer command>"]
        [STAThread]
        private static int Main(string[] args)
        {
            var studio = new Studio();
            var setup = new DependencyInjectionSetup(HostApplication.FromSSMS, new SourceControlUserCallBacks(),
                new BackgroundErrorReporter(LogManager.GetLogger<BackgroundErrorReporter>()));
            setup.SetupDependencyInjection(new StudioModule(studio));
            var addIn = ServiceLocator.Get<ConnectedSsmsAddIn>();
            addIn.OnStartupComplete();

            Console.WriteLine("Main pane: " + (studio.Pane == null ? "hidden" : studio.Pane.GetType().Name + (studio.Pane.Visible ? " shown" : " not shown")));
            foreach (var item in studio.Menus)
                Console.WriteLine("Menu: " + item);
            var commands = ServiceLocator.Get<IObjectExplorerMenuCommandProvider>().GetCommands().ToList();
            foreach (var command in commands)
                Console.WriteLine("Object Explorer: " + command.ItemText);
            if (args.Length > 0)
            {
                var command = commands.SingleOrDefault(c => c.ItemText.Replace("&", "") == args[0]);
                if (command == null)
                {
                    Console.Error.WriteLine("No Object Explorer command \"" + args[0] + "\" in this host");
                    return 65;
                }
                // The commands act on the node selected in the Object Explorer; with no server connected there is none.
                Console.Error.WriteLine("\"" + args[0] + "\" needs a database selected in the Object Explorer; no server is connected");
                return 66;
            }

            studio.Window.FormClosing += (s, e) => addIn.OnBeginShutdown();
            Application.Run(studio.Window);
            addIn.Dispose();
            setup.Dispose();
            return 0;
        }
    }

    /// <summary>The studio's part of the add-in's kernel: what the studio hands the add-in.</summary>
    internal sealed class StudioModule : NinjectModule
    {
        private readonly Studio m_Studio;

        public StudioModule(Studio studio)
        {
            m_Studio = studio;
        }

        public override void Load()
        {
            BindAutomation<DTE>();
            // The add-in asks for its own embedded copy of the studio's DTE2 interface (050's), which
            // only reflection names from here.
            var dte2 = typeof(ConnectedSsmsAddIn).Assembly.GetType("EnvDTE80.DTE2");
            GetType().GetMethod(nameof(BindAutomation), BindingFlags.NonPublic | BindingFlags.Instance).MakeGenericMethod(dte2).Invoke(this, null);
            Bind<IWin32Window>().ToConstant(m_Studio.Window);
            Bind<ISsmsSession>().ToConstant(m_Studio);
            Bind<IView>().ToConstant(m_Studio);
            Bind<ISsmsCommandManager>().ToConstant(m_Studio);
            Bind<IConnectionDialogWatcher>().ToConstant(m_Studio);
            Bind<IQueryWindowOpener>().ToConstant(m_Studio);
            Bind<IServerConnectionStringProvider>().ToConstant(m_Studio);
            Bind<IDatabaseConnectionProvider>().ToConstant(m_Studio);
            Bind<IOleCommandTarget>().To<VsPriorityCommandTarget>();
            // The studio's package binds the Object Explorer's state, as the compare host's module does.
            Bind<IObjectExplorerStateService, INotifyDatabaseChanges>().To<ObjectExplorerStateService>().InSingletonScope();
        }

        private void BindAutomation<T>() => Bind<T>().ToConstant((T)new Automation(typeof(T), m_Studio).GetTransparentProxy());
    }

    /// <summary>
    /// Stand-in for the management studio: its window, the tool window that holds the add-in's main pane,
    /// its Tools menu and toolbar, and an Object Explorer with no server connected (SQL Server can't run here).
    /// </summary>
    internal sealed class Studio : ISsmsSession, IView, ISsmsCommandManager, IObjectExplorerService, IContextService, IConnectionDialogWatcher,
        IQueryWindowOpener, IServerConnectionStringProvider, IDatabaseConnectionProvider
    {
        private readonly MenuStrip m_Menu = new MenuStrip();
        private readonly ToolStrip m_Toolbar = new ToolStrip();
        private readonly List<string> m_Menus = new List<string>();

        public Studio()
        {
            Window = new Form { Text = "Management studio host", Width = 1100, Height = 760 };
            m_Menu.Items.Add(new ToolStripMenuItem("Tools"));
            Window.Controls.Add(Tree);
            Window.Controls.Add(m_Toolbar);
            Window.Controls.Add(m_Menu);
            Window.MainMenuStrip = m_Menu;
        }

        public Form Window { get; }

        public PaneControlBase Pane { get; private set; }

        public IEnumerable<string> Menus => m_Menus;

        /// <summary>The Object Explorer's tree, which the add-in's explorer listens to.</summary>
        public TreeView Tree { get; } = new ExplorerTree { Dock = DockStyle.Left, Width = 220 };

        public ContextChangeNotifier ObjectExplorerContext { get; } = new ContextChangeNotifier();

        public event EventHandler ConnectionDialogClosed;

        // The studio's connect dialog: there is no server to connect to here, so it closes at once.
        public void NewConnection() => ConnectionDialogClosed?.Invoke(this, EventArgs.Empty);

        public void GetSelectedNodes(out int arraySize, out INodeInformation[] nodes)
        {
            nodes = new INodeInformation[0];
            arraySize = 0;
        }

        public ISocObjectExplorerNode ObjectExplorerSelection => null;

        public ISocObjectExplorerNode CurrentServerNode => null;

        public void HookUpEvents() { }

        public void OpenNewTab(string templateFile) => Console.WriteLine("New query window: " + templateFile);

        // The add-in registers its one command target at start and unregisters it at shutdown.
        public uint VsRegisterPriorityCommandTarget(IOleCommandTarget commandTarget) => 1;

        public void VsUnregisterPriorityCommandTarget(uint cookie) { }

        public bool TryGetCurrentDatabaseConnection(out IDatabaseConnection databaseConnection)
        {
            databaseConnection = null;
            return false;
        }

        public bool TryGetDatabaseConnection(out IDatabaseConnection databaseConnection) => TryGetCurrentDatabaseConnection(out databaseConnection);

        // No server is connected in the Object Explorer.
        public string GetServerConnectionString() => null;

        public void OpenQueryWindow(string initialSql) => Console.WriteLine("New query window:" + Environment.NewLine + initialSql);

        public void ActivateMainPane(bool grabFocus)
        {
            if (Pane == null)
            {
                Pane = ServiceLocator.Get<PaneControlBase>();
                // The studio's tool window makes the pane's window as it takes it in.
                Pane.CreateControl();
                Pane.Dock = DockStyle.Fill;
                Window.Controls.Add(Pane);
                Pane.BringToFront();
            }
            Window.Show();
            Pane.Show();
            Pane.ShownOrHiddenOrMoved();
            if (grabFocus)
                Pane.Focus();
        }

        public void HideMainPane()
        {
            Pane?.Hide();
        }

        public void SaveTabVisibility() { }

        public void CreateSocToolsMenuItem(Action toolsMenuAction)
        {
            var tools = (ToolStripMenuItem)m_Menu.Items[0];
            tools.DropDownItems.Add("Source control", null, (s, e) => toolsMenuAction());
            m_Menus.Add("Tools > Source control");
        }

        public void CreateSocToolbarItem(Action toolbarAction)
        {
            m_Toolbar.Items.Add("Source control", null, (s, e) => toolbarAction());
            m_Menus.Add("Toolbar > Source control");
        }

        public void CreateObjectExplorerMenuItems() => m_Menus.Add("Object Explorer > database menu");

        public void DeleteAllCommands()
        {
            ((ToolStripMenuItem)m_Menu.Items[0]).DropDownItems.Clear();
            m_Toolbar.Items.Clear();
            m_Menus.Clear();
        }
    }

    /// <summary>
    /// The studio's Object Explorer tree keeps its selection handlers in the framework's private
    /// field, which the add-in puts its own handler in front of; Mono's tree has no such field.
    /// </summary>
    internal sealed class ExplorerTree : TreeView
    {
        private TreeViewEventHandler onAfterSelect;

        protected override void OnAfterSelect(TreeViewEventArgs e)
        {
            onAfterSelect?.Invoke(this, e);
            base.OnAfterSelect(e);
        }
    }

    /// <summary>
    /// Stand-in for the studio's automation object. As the studio's service provider it hands out
    /// the studio's Object Explorer services (as COM pointers, which the add-in's explorer unwraps);
    /// any other call is one the add-in does not make here.
    /// </summary>
    internal sealed class Automation : RealProxy, IRemotingTypeInfo
    {
        private readonly Studio m_Studio;

        public Automation(Type type, Studio studio) : base(type)
        {
            m_Studio = studio;
        }

        public string TypeName { get; set; }

        public bool CanCastTo(Type fromType, object o) => fromType.IsAssignableFrom(GetProxiedType()) || fromType == typeof(Microsoft.VisualStudio.OLE.Interop.IServiceProvider);

        public override IMessage Invoke(IMessage msg)
        {
            var call = (IMethodCallMessage)msg;
            if (call.MethodName != "QueryService")
                return new ReturnMessage(new NotSupportedException("The stand-in studio has no " + call.MethodName), call);
            var service = (Guid)call.Args[0];
            var known = service == typeof(IObjectExplorerService).GUID || service == typeof(IContextService).GUID;
            var args = new[] { call.Args[0], call.Args[1], known ? Marshal.GetIUnknownForObject(m_Studio) : IntPtr.Zero };
            return new ReturnMessage(0, args, args.Length, call.LogicalCallContext, call);
        }
    }
}
