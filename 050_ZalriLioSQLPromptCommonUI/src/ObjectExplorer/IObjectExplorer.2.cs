using System.Collections.Generic;
using ZalriLio.SqlPrompt.Metadata.Engine;
using ZalriLio.SqlPrompt.Metadata.Metadata_Interfaces;

namespace ZalriLio.SQLPrompt.CommonUI.ObjectExplorer
{
    /// <summary>
    /// Selection can span several servers, so SelectionChanged reports which connection it
    /// concerns.
    /// </summary>
    public interface IObjectExplorer
    {
        event System.Action<ConnectionProperties> SelectionChanged;

        /// <summary>
        /// Returns all of the nodes that are selected regardless of whether they are underneath another selected node.
        /// </summary>
        IEnumerable<IObjectExplorerNode> GetSelectedNodes();

        /// <summary>
        /// These are the root nodes of a server's information.  They won't all be connected.
        /// </summary>
        IEnumerable<ConnectionProperties> GetServerConnections();

        /// <summary>
        /// Will only select the given object if it can be found in the list (it may be hidden from display if the filters don't show it)
        /// </summary>
        void SelectObject(IDbObject dbObject);
    }
}
