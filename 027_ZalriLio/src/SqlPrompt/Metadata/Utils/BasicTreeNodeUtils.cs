using System.Collections.Generic;

namespace ZalriLio.SqlPrompt.Metadata.Utils
{
    /// <summary>
    /// Provides helper methods for traversing an IBasicTreeNode tree
    /// </summary>
    public static class BasicTreeNodeUtils
    {
        /// <summary>
        /// Search up the tree until we hit an IBasicTreeNode instance of type T
        /// </summary>
        public static T FindClosest<T>(IBasicTreeNode node) where T : class
        {
            // Returns null when no node up to and including the root is a T.
            if (node == null)
                return null;
            // The node itself counts as a match, so the search starts with the given node rather
            // than its parent.
            var result = node as T;
            if (result == null)
                result = FindClosest<T>(node.Parent);
            return result;
        }

        /// <summary>
        /// Search up the tree until we reach the root node, or the root-most
        /// IBasicTreeNode instance of type T
        /// </summary>
        public static T FindClosestToRoot<T>(IBasicTreeNode node) where T : class
        {
            if (node == null)
                return null;
            // The parent's answer wins over this node, so the T nearest the root is returned.
            var ancestor = FindClosestToRoot<T>(node.Parent);
            return ancestor ?? (node as T);
        }

        /// <summary>
        /// Recurse through all descendants
        /// </summary>
        public static IEnumerable<T> FindDescendants<T>(IBasicTreeNode root) where T : class
        {
            // The root must not be null; the search covers whatever AllNodes returns, in that
            // order.
            foreach (var node in root.AllNodes())
            {
                var t = node as T;
                if (t == null) 
                    continue;
                yield return t;
            }
        }
    }
}
