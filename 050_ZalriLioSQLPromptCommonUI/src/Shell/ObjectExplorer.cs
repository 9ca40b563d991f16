using System;
using System.Collections.Generic;
using ZalriLio.SqlPrompt.Metadata.Engine;
using ZalriLio.SqlPrompt.Shell.ObjectExplorer.Names;

namespace ZalriLio.SqlPrompt.Shell.ObjectExplorer
{
    /// <summary>
    /// The host's object explorer tree, as the add-in sees it: the selected node, the server
    /// nodes, selection changes, and selecting an object by name.
    /// </summary>
    public interface IObjectExplorer
    {
        event EventHandler<ObjectExplorerSelectionChangedEvent> OnSelectionChanged;

        IObjectExplorerNode ObjectExplorerSelection { get; }

        IEnumerable<IObjectExplorerNodeWithAssociatedConnection> ServerNodes { get; }

        void Select(IName name, ConnectionProperties connectionProperties);
    }

    public interface IObjectExplorerNode
    {
        string Type { get; }

        string Name { get; }
    }

    /// <summary>
    /// A node that belongs to a connection (a server node or anything under one).
    /// </summary>
    public interface IObjectExplorerNodeWithAssociatedConnection : IObjectExplorerNode
    {
        ConnectionProperties ConnectionProperties { get; }
    }

    public class ObjectExplorerSelectionChangedEvent : EventArgs
    {
        public ObjectExplorerSelectionChangedEvent(IObjectExplorerNode node)
        {
            Node = node;
        }

        public IObjectExplorerNode Node { get; }
    }
}

namespace ZalriLio.SqlPrompt.Shell.ObjectExplorer.Names
{
    /// <summary>
    /// The name of something in the object explorer tree (a database, schema, object and so on).
    /// </summary>
    public interface IName
    {
    }
}
