/*
 * Models a table reference in a FROM clause with a fixed child order: a TableAlias, a Sampling
 * node, a TableHints node and an optional SYSTEM_TIME node. CheckStructure enforces that order
 * after the base checks. The accessors read the same positions directly, so they assume a tree
 * that passed the check.
 */
using System;
using System.Collections.Generic;
using antlr.collections;
using ZalriLio.DalbeBex.ASTParser.Syntax.Expressions;

namespace ZalriLio.DalbeBex.ASTParser.Syntax.Tables
{
	[Serializable]
	public class FromTable : TableSource
	{
		#region CheckStructure
		/// <summary>
		/// The Sampling and TableHints nodes are required even when empty. Only the SYSTEM_TIME
		/// node may be absent, and nothing may follow it.
		/// </summary>
		public override AST CheckStructure()
		{
            AST base_result = base.CheckStructure();
            if (base_result == null)
			{
                AST aliasNode = getFirstChild();
                if (!(aliasNode is TableAlias))
                    return this;
                AST tableSamplingNode = aliasNode.getNextSibling();
                if (tableSamplingNode == null)
                    return this;
                if (tableSamplingNode.Type != StructureParserTokenTypes.Sampling)
                    return this;
                AST tableHintsNode = tableSamplingNode.getNextSibling();
                if (tableHintsNode == null)
                    return this;
                if (tableHintsNode.Type != StructureParserTokenTypes.TableHints)
                    return this;
                AST trailingNode = tableHintsNode.getNextSibling();
                if (trailingNode != null)
                {
                    if (trailingNode.Type != StructureParserTokenTypes.SYSTEM_TIME)
                        return this;
                    if (trailingNode.getNextSibling() != null)
                        return this;
                }
            }
			return base_result;
		}

		/// <summary>
		/// A single table has no joins, so null is returned rather than an empty collection.
		/// </summary>
		public override System.Collections.Generic.ICollection<TableSource> GetJoins()
		{
			return null;
		}

		public override TableAlias Alias
		{
			get { return (TableAlias) getFirstChild(); }
		}
        /// <summary>
        /// Returns the table sampling element, if specified
        /// </summary>
	    public Element TableSampling
	    {
	        get
	        {
                // The Sampling node is always present once checked, so "no sampling" shows as a
                // node without children, which is reported as null.
                Element node = (Element)getFirstChild().getNextSibling();
                if (node.getFirstChild() == null)
                    return null;
	            return node;
	        }
	    }

	    public Element TableHints
		{
			get
			{
				// Returned as is, even when it holds no hints.
				return ((Element)getFirstChild().getNextSibling().getNextSibling());
			}
		}
		#endregion

		#region Table
		public FromTable()
			: base()
		{
		}
		#endregion
	}
}
