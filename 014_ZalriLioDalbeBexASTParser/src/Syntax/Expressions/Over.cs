/*
 * Window node whose first child is a COLUMN or FUNCTION and whose second and last child is an
 * OVERARGS holding PARTITIONBY and LIST entries. ColumnName, Function, PartitionBy and OrderBy
 * each read a part of that layout, and CheckStructure uses them after its raw token checks.
 * AppliesTo is null, so none of these parts are operands.
 */
using System.Collections.Generic;
using ZalriLio.DalbeBex.ASTParser.Syntax.Tables;
using antlr.collections;

namespace ZalriLio.DalbeBex.ASTParser.Syntax.Expressions
{
	[System.Serializable]
	public class Over : Node
	{
		private const int ORDERELEMENT = 89;
		private const int FUNCTION = 133;
		private const int COLUMN = 158;
		private const int OVERARGS = 161;
		private const int PARTITIONBY = 163;
		private const int LIST = 1126;

		#region Overrides of Node

		protected override Node[] CacheAppliesTo()
		{
			return null;
		}

		public override Node[] AppliesTo
		{
			get
			{
				return null;
			}
		}

		#endregion

		public Name ColumnName
		{
			get
			{
				var functionOrColumn = getFirstChild();
				// ColumnName is the Name under a COLUMN child; for a FUNCTION child it is null.
				if (functionOrColumn==null || functionOrColumn.Type != COLUMN)
					return null;
				return functionOrColumn.getFirstChild() as Name;
			}
		}

		public Function Function
		{
			get { return getFirstChild() as Function; }
		}

		public Expression PartitionBy
		{
			get
			{
				// Only the first OVERARGS entry is examined, so a PARTITIONBY placed after the
				// LIST is not returned.
				var partitionBy = ((AST) getFirstChild().getNextSibling()).getFirstChild();
				if (partitionBy == null)
					return null;
				if (partitionBy.Type == PARTITIONBY)
					return (Expression) partitionBy.getFirstChild();
				return null;
			}
		}

		public IList<Element> OrderBy
		{
			get
			{
				// Returns the first LIST entry wrapped in an AstList, or null when OVERARGS has no
				// LIST.
				for (var child = ((AST)getFirstChild().getNextSibling()).getFirstChild(); child != null; child = child.getNextSibling())
				{
					if (child.Type == LIST)
						return new AstList((Element)child);
				}
				return null;
			}
		}

		#region Overrides of Cacheable

		public override AST CheckStructure()
		{
			var result = base.CheckStructure();
			if (result == null)
			{
				var functionOrColumnOrExpr = getFirstChild();
				if (functionOrColumnOrExpr == null)
					return this;
				if (functionOrColumnOrExpr.Type != COLUMN && functionOrColumnOrExpr.Type != FUNCTION)
					return this;
				var arg1 = functionOrColumnOrExpr.getNextSibling();
				if (arg1 == null)
					return this;
				if (arg1.getNextSibling() != null)
					return this;
				// Catches a COLUMN whose child is not a Name, and a FUNCTION token whose node is
				// not a Function instance.
				if (ColumnName == null && Function == null)
					return this;
				if (arg1.Type != OVERARGS)
					return this;
				for (var child = arg1.getFirstChild(); child != null; child = child.getNextSibling())
				{
                    // OVERARGS may hold only PARTITIONBY and LIST entries, in any number; it may
                    // also be empty.
                    if (child.Type != PARTITIONBY && child.Type != LIST)
                        return this;
				}
			    if (OrderBy != null)
			    {
			        // Every OrderBy item must have the ORDERELEMENT token type.
			        foreach (var obj in OrderBy)
			            if (obj.Type != ORDERELEMENT)
			                return this;
			    }
			}
			return result;
		}
		#endregion

	}
}
