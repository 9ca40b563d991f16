// Stands in for the management studio's Microsoft.SqlServer.Management.UI.VSIntegration.ObjectExplorer.INavigableItem:
// an item of the studio's Object Explorer tree, held by its ExplorerHierarchyNode.
using System.Collections.Generic;

namespace Microsoft.SqlServer.Management.UI.VSIntegration.ObjectExplorer
{
    public interface INavigableItem
    {
        INodeInformation Context { get; }

        IEnumerable<INavigableItem> GetChildren(ItemScope scope);
    }
}
