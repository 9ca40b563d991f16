/*
 * Decides whether an Object Explorer tree node matches a given unique name by reading, through
 * reflection, a culture-invariant name the node carries.
 */
using System;
using System.Windows.Forms;
using ZalriLio.SharedSSMS.ObjectExplorer.NodeSelection;
using ZalriLio.SharedSSMS.Util;

namespace ZalriLio.SharedSSMS.VersionSpecific
{
    internal class NameResolver2012Plus : ICultureInvariantNodeNameComparer
    {
        public bool NodeNameEquals(TreeNode node, string uniqueName)
        {
            return GetUniqueName(node) == uniqueName;
        }

        /// <summary>
        /// Walks ContainedItem, then NodeContext, then InvariantName; if a MissingMemberException
        /// or a subclass such as MissingMethodException is thrown, the result is null and other
        /// exceptions propagate, so NodeNameEquals is then true only when uniqueName is also null.
        /// </summary>
        private static string GetUniqueName(TreeNode node)
        {
            try
            {
                var containedItem = ReflectionUtils.GetPropertyValue<object, object>(node, "ContainedItem");
                var nodeContext = ReflectionUtils.GetPropertyValue<object, object>(containedItem, "NodeContext");
                var invariantName = ReflectionUtils.GetPropertyValue<object, string>(nodeContext, "InvariantName");
                return invariantName;
            }
            catch(Exception e)
            {
                if (e is System.MissingMemberException) return null;
                throw;
            }

        }
    }
}
