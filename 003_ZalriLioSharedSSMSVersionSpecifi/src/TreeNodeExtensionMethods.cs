/*
 * Gets the INavigableItem behind an Object Explorer tree node by reading its private containedItem
 * field, only when the node's runtime full type name is ExplorerHierarchyNode; any other node
 * gives false and null.
 */
using System.Windows.Forms;
using Microsoft.SqlServer.Management.UI.VSIntegration.ObjectExplorer;
using ZalriLio.SharedSSMS.Util;

namespace ZalriLio.SharedSSMS.VersionSpecific
{
    public static class TreeNodeExtensionMethods
    {
        public static bool TryGetNavigableItem(this TreeNode treeNode, out INavigableItem navigableItem)
        {
            string treeNodeFullName = treeNode.GetType().FullName;
            if (treeNodeFullName == "Microsoft.SqlServer.Management.UI.VSIntegration.ObjectExplorer.ExplorerHierarchyNode")
            {
                navigableItem = ReflectionUtils.GetFieldValue<TreeNode, INavigableItem>(treeNode, "containedItem");
                return true;
            }
            navigableItem = null;
            return false;
        }
    }
}
