using System;
using System.Collections.Generic;
using System.Linq;
using System.Collections;
using antlr.collections;
using ZalriLio.DalbeBex.ASTParser.Properties;
using ZalriLio.DalbeBex.ASTParser.Syntax.Expressions;

namespace ZalriLio.DalbeBex.ASTParser.Syntax
{
	/// <summary>
	/// Wraps the ORDER BY part of an expression... Handy for sorting stuff out
	/// as several statements have this.
	/// </summary>
	[Serializable]
	public class OrderPart : Element
	{
		/// <summary>
		/// Allow access to the expression, e.g. the total rows,
		/// </summary>
		public Expression OffsetExpression
		{
			// Only a child whose type is ROW or OFFSET is looked up here, so a missing OFFSET
			// gives null rather than an error.
			get { return this.ChildElementNamed(TSQLTokenTypes.ROW, TSQLTokenTypes.OFFSET) as Expression; }
		}

		/// <summary>
		/// Allow access to the expression, e.g. the total rows,
		/// </summary>
		public Expression FetchExpression
		{
			get
			{
				// FETCH hangs under the ROW child; the count is the sibling right after its NEXT
				// or FIRST keyword, and null comes back if either is absent.
				Element coparent = this.ChildElementNamed(TSQLTokenTypes.ROW);
				if (coparent == null) return null;
				Element child = coparent.ChildElementNamed(TSQLTokenTypes.NEXT) ?? 
				                coparent.ChildElementNamed(TSQLTokenTypes.FIRST) ?? null;
				return child == null ? null : child.getNextSibling() as Expression;
			}
		}

		/// <summary>
		/// Return a list (ICollection) of the Expressions that we sort by in this
		/// ORDER BY block.
		/// </summary>
		/// <returns></returns>
		public ICollection<Expression> GetExpressions()
		{
			// Each sort item wraps its expression as first child; the ROW child holds OFFSET/FETCH
			// and is skipped, and any other child whose first child is not an Expression throws on
			// the cast.
			return GetChildren()
				.Where(element  => element.Type != TSQLTokenTypes.ROW)
				.Select(c => c.getFirstChild())
				.Cast<Expression>()
				.ToList();
		}
	}
}
