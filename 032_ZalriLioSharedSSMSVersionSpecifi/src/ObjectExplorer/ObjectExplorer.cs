using System.Windows.Forms;
using EnvDTE80;
using ZalriLio.SharedSSMS.Interface;
using ZalriLio.SharedSSMS.ObjectExplorer.Names;

namespace ZalriLio.SharedSSMS.ObjectExplorer
{
    /// <summary>
    /// The studio's Object Explorer as the add-ins reach it, independent of the studio version:
    /// this layer's version-specific explorer does the work.
    /// </summary>
    public interface IObjectExplorer
    {
        IObjectExplorerNode ObjectExplorerSelection { get; }
        void HookUpEvents(DTE2 application);
        void UnHookEvents();
        void Select(IName name, IConnectionProperties connProp);
    }

    public static class ObjectExplorer
    {
        private static readonly IObjectExplorer s_ObjectExplorer = new VersionSpecific.ObjectExplorer();

        public static IObjectExplorerNode ObjectExplorerSelection
        {
            get { return s_ObjectExplorer.ObjectExplorerSelection; }
        }

        public static void HookUpEvents(DTE2 application)
        {
            s_ObjectExplorer.HookUpEvents(application);
        }

        public static void UnHookEvents()
        {
            s_ObjectExplorer.UnHookEvents();
        }

        /// <summary>Selects the named node under the server the connection string names.</summary>
        public static void Select(IName name, string connectionString)
        {
            var connection = VersionSpecific.ConnectionManager2016Plus.ConvertConnectionString(connectionString);
            s_ObjectExplorer.Select(name, VersionSpecific.ConnectionManager2016Plus.ConvertConnectionProperties(connection));
        }
    }

    /// <summary>Adds the add-ins' Object Explorer menu items to a node's context menu, through this layer's menu manager.</summary>
    public interface IObjectExplorerMenuManager
    {
        void AddToMenuIfNeeded(object menuHandlerObject);
    }

    public static class ObjectExplorerMenuManager
    {
        private static readonly IObjectExplorerMenuManager s_MenuManager = new VersionSpecific.MenuManager();

        public static void AddToMenuIfNeeded(object menuHandlerObject)
        {
            s_MenuManager.AddToMenuIfNeeded(menuHandlerObject);
        }
    }

    /// <summary>The Object Explorer's tree, as the node selector walks it.</summary>
    public interface IObjectExplorerTreeNodeProvider
    {
        void TryFocusNode(TreeNode nodeToSelect);
        TreeNode GetRootNodeForConnection(IConnectionProperties connectionProperties, bool acceptWithoutUser = false);
    }
}

namespace ZalriLio.SharedSSMS.ObjectExplorer.Names
{
    /// <summary>The name of something in the Object Explorer tree.</summary>
    public interface IName
    {
    }

    public class DatabaseName : IName
    {
        public DatabaseName(string server, string database)
        {
            Server = server;
            Database = database;
        }

        public string Server { get; }
        public string Database { get; }
    }
}
