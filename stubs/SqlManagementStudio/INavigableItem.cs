// Stands in for the management studio's Microsoft.SqlServer.Management.UI.VSIntegration.ObjectExplorer.INavigableItem:
// an item of the studio's Object Explorer tree, held by its ExplorerHierarchyNode.
namespace Microsoft.SqlServer.Management.UI.VSIntegration.ObjectExplorer
{
    public interface INavigableItem
    {
    }
}
