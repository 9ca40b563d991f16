/*
 * Gets the item wrapped by an Object Explorer tree node, reading its private field through
 * reflection, and reports success in the Try pattern.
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
            var nodeType = treeNode.GetType();
            // The check is on the exact runtime type name, so subclasses and any other node types
            // return false with a null item.
            if (nodeType.FullName == "Microsoft.SqlServer.Management.UI.VSIntegration.ObjectExplorer.ExplorerHierarchyNode")
            {
                navigableItem = ReflectionUtils.GetFieldValue<TreeNode, INavigableItem>(treeNode, "containedItem");
                return true;
            }

            navigableItem = null;
            return false;
        }
    }
}
