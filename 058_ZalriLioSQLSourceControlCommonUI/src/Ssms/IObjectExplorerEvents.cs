using ZalriLio.SQLSourceControl.Engine.Interfaces.Ssms.ObjectExplorer;

namespace ZalriLio.SQLSourceControl.CommonUI.Ssms;

public interface IObjectExplorerEvents
{
    /// <summary>
    /// Called when the selection is changed.
    /// </summary>
    /// <param name="objectExplorerSelection">selected node.</param>
    void OnObjectExplorerSelectionChanged(ISocObjectExplorerNode objectExplorerSelection);

    /// <summary>
    /// Called when nodes under the selection are refreshed or removed.
    /// </summary>
    void OnObjectExplorerNodesRefreshed(ISocObjectExplorerNode objectExplorerSelection);

    void OnObjectExplorerNodesRemoved(ISocObjectExplorerNode node);
}
