/*
 * Extension methods that walk an IBasicTreeNode tree. They search upward for a named ancestor,
 * with an optional step limit, and upward for the nearest or the root-most node of a given type.
 * They also search downward through AllNodes for every node of a type. The upward type searches
 * recurse through Parent and stop once a null node is reached.
 */
using System.Collections.Generic;

namespace ZalriLio.SqlPrompt.Metadata.ExtensionMethods
{
    public static class BasicTreeNodeExtensionMethods
    {
        public static bool TryGetParentByName(this IBasicTreeNode node, string name, out IBasicTreeNode parent)
        {
            return node.TryGetParentByNameWithin(name, int.MaxValue, out parent);
        }

        public static bool TryGetParentByNameWithin(this IBasicTreeNode node, string name, int maxSteps, out IBasicTreeNode parent)
        {
            parent = null;
            var currentNode = node;

            // i counts ancestors already tested.
            for (int i = 0; currentNode.Parent != null; i++)
            {
                // The check runs before the name test, so at most maxSteps ancestors are
                // examined. With maxSteps 0, no ancestor is tested.
                if (i >= maxSteps)
                    return false;

                currentNode = currentNode.Parent;

                // The starting node itself is never tested; only its ancestors are.
                if (currentNode.IsNamed(name))
                {
                    parent = currentNode;
                    return true;
                }
            }
            return false;
        }

        public static T FindClosest<T>(this IBasicTreeNode node) where T : class
        {
            if (node == null)
                return null;

            var result = node as T;
            if (result == null)
                result = node.Parent.FindClosest<T>();

            return result;
        }

        public static T FindClosestToRoot<T>(this IBasicTreeNode node) where T : class
        {
            if (node == null)
                return null;

            // Recursing to the parent first makes the match nearest the root win. For example,
            // when the root and a child are both of type T, calling this on the child returns the
            // root.
            var result = node.Parent.FindClosestToRoot<T>();

            // Only look in our own node if we didn't find something in our parents
            if (result == null)
                result = node as T;

            return result;
        }

        public static IEnumerable<T> FindDescendants<T>(this IBasicTreeNode root) where T : class
        {
            // Because this is an iterator, the null check runs on first enumeration, not at call
            // time.
            if (root == null) yield break;
            foreach (var node in root.AllNodes())
            {
                var result = node as T;
                if (result != null) yield return result;
            }
        }
    }
}
