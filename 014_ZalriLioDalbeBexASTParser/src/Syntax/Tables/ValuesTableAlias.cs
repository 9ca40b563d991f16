/*
 * Alias for a VALUES derived table, with exactly three children: the AS keyword, an assignment
 * node whose first child is a Name, and the values node. CheckStructure enforces this shape so
 * that AliasName and GetColumnAliases can read fixed positions.
 */
using antlr.collections;
using System.Collections.Generic;
using System.Linq;

namespace ZalriLio.DalbeBex.ASTParser.Syntax.Tables
{
	public class ValuesTableAlias : TableAlias
	{
		public override AST CheckStructure()
		{
			AST ret = base.CheckStructure();
			if (ret == null)
			{
				AST as_ = getFirstChild(); 
				if (as_ == null || as_.Type != ZalriLioTSqlParser.K_AS) return this;
				AST assignment = as_.getNextSibling();
				if (assignment == null || assignment.Type != ZalriLioTSqlParser.TK_ASSIGNMENT || !(assignment.getFirstChild() is Name)) return this;
				// column aliases? ignore because they're not gettable until we rewrite v with columnlist in nested v.CreateTable().
				AST values = assignment.getNextSibling();
				if (values == null) return this;
				if (values.getNextSibling() != null) return this;
			}
			return ret;
		}
		
		public override ICollection<string> GetColumnAliases()
		{
			// Takes the third child's children after the first, with quotes removed; for example
			// children [v, a, b] give ["a", "b"].
			return getFirstChild().getNextSibling().getNextSibling().GetChildren().Skip(1).Select(x => Name.RemoveQuotesFromIdentifier(x.getText())).ToList();
		}

		protected override Element AliasName
		{
			// The alias name is the first child of the Name held by the assignment node.
			get { return getFirstChild().getNextSibling().getFirstChild().getFirstChild(); }
		}
	}
}
