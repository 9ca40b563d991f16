/*
 * Base class for expression nodes in the syntax tree. It adds to the element cache a lazily
 * computed array of operand nodes, AppliesTo, and gives IsBoolean a default of false. The first
 * read of AppliesTo fills the cache through CacheChildren, which calls the overridable
 * CacheAppliesTo once. CheckStructure reads AppliesTo as a probe, so if a subclass's
 * CacheAppliesTo meets a missing or wrongly typed child, the node reports itself malformed instead
 * of throwing.
 */
using System;
using ZalriLio.DalbeBex.ASTParser.Syntax.Tables;
using System.Collections.Generic;

namespace ZalriLio.DalbeBex.ASTParser.Syntax.Expressions
{
	[System.Serializable]
	public class Node : Element
	{
        protected class NodeCache : ElementCache
        {
            public Node[] AppliesTo;

            public NodeCache(Node whichNode) : base(whichNode)
            {
            }
        }

		#region overrides of Cacheable

		public override void CacheChildren()
		{
			// The cache is built once, and later calls return at once.
			if (Cache != null)
				return;

			base.CacheChildren();
            ((NodeCache)Cache).AppliesTo = CacheAppliesTo();
		}

        public override antlr.collections.AST CheckStructure()
        {
            var result = base.CheckStructure();
            if (result == null)
            {
                try
                {
                    // An InvalidCastException or NullReferenceException from the subclass's child
                    // walk marks this node as malformed; other exceptions propagate.
                    var dummy = AppliesTo;
                }
                catch (InvalidCastException)
                {
                    return this;
                }
                catch (NullReferenceException)
                {
                    return this;
                }
            }
            return result;
        }

        #endregion

		#region Overrides of Element

		protected override ElementCache CreateCache()
		{
			return new NodeCache(this);
		}

		#endregion

		protected virtual Node[] CacheAppliesTo()
		{
			IList<Node> childrenList = new List<Node>();
			for (var i = getFirstChild(); i != null; i = i.getNextSibling())
			{
				if (i is Node)
					childrenList.Add((Node)i);
			}
			// Children that are not Nodes are skipped, and having no Node children gives null, not
			// an empty array. For example, children Name, Node, Node give a two-element array.
			if (childrenList.Count > 0)
			{
				var result = new Node[childrenList.Count];
				childrenList.CopyTo(result, 0);

				return result;
			}
			return null;
		}

		public virtual Node[] AppliesTo
		{
			get
			{
				if (Cache == null)
					CacheChildren();
				return ((NodeCache)Cache).AppliesTo;
			}
		}

		public virtual bool IsBoolean
        {
            get { return false; }
        }
    }
}
