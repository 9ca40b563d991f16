/*
 * Models an EXEC procedure statement with exactly six children in fixed order: the result-variable
 * set, the procedure name, the group number, the procedure-name variable, the parameter list and
 * the options. CheckStructure checks each slot's token type and the type of its optional child, so
 * the positional accessors can cast without further checks. The call must name its procedure
 * either directly or through a variable.
 */
using antlr.collections;
using System;
using System.Collections.Generic;
using ZalriLio.DalbeBex.ASTParser.Syntax.Expressions;

namespace ZalriLio.DalbeBex.ASTParser.Syntax.Statements
{
	public sealed class ExecuteProcedureStatement : ExecuteBase
	{
		public override AST CheckStructure()
		{
			AST ret = base.CheckStructure();
			if (ret == null)
			{
				// A missing slot, or any child after the sixth, marks the node as malformed.
				AST set = getFirstChild();
				if (set == null) return this;
				AST proc = set.getNextSibling();
				if (proc == null) return this;

				AST group = proc.getNextSibling();
				if (group == null) return this;
				AST nameVariable = group.getNextSibling();
				if (nameVariable == null) return this;
				AST argList = nameVariable.getNextSibling();
				if (argList == null) return this;
				AST recompile = argList.getNextSibling();
				if (recompile == null) return this;
				if (recompile.getNextSibling() != null) return this;
				if (set.Type != ZalriLioTSqlParser.K_EXECUTE_SET) return this;
				if (set.getFirstChild() != null)
					if (!(set.getFirstChild() is Variable)) return this;
				if (proc.Type != ZalriLioTSqlParser.K_EXECUTE_PROCEDURE) return this;
				if (proc.getFirstChild() != null)
					if (!(proc.getFirstChild() is Name)) return this;
				if (group.Type != StructureParserTokenTypes.ExecuteProcedureGroup) return this;
				if (group.getFirstChild() != null)
					if (!(group.getFirstChild() is Constant)) return this;
				if (nameVariable.Type != StructureParserTokenTypes.ExecuteProcedureVariable) return this;
				if (nameVariable.getFirstChild() != null)
					if (!(nameVariable.getFirstChild() is Variable)) return this;
				// Covers both the direct "EXEC name" form and the "EXEC @var" form; neither being
				// present is rejected.
				if (NameVariable == null && Name == null) return this;
				if (argList.Type != StructureParserTokenTypes.ExecuteProcedureParameterList) return this;

				if (recompile.Type != StructureParserTokenTypes.Options) return this;
			}
			return ret;
		}

		/// <summary>
		/// Null when no result variable is assigned, because the set node then has no child.
		/// </summary>
		public Variable AssignTo => (Variable) getFirstChild().getFirstChild();

		public Name Name => (Name) getFirstChild().getNextSibling().getFirstChild();
		
		public Constant Group => (Constant) getFirstChild().getNextSibling().getNextSibling().getFirstChild();

		public Variable NameVariable => (Variable) getFirstChild().getNextSibling().getNextSibling().getNextSibling().getFirstChild();

		public ICollection<Element> Parameters => getFirstChild().getNextSibling().getNextSibling().getNextSibling().getNextSibling().GetChildren();

		public bool WithRecompile
		{
			get
			{
				// Matches "recompile" against each option child's text without regard to case, so
				// "RECOMPILE" and "Recompile" both count.
				foreach (Element child in getFirstChild().getNextSibling().getNextSibling().getNextSibling().getNextSibling().getNextSibling().GetChildren())
				{
					if (child.getText().Equals("recompile", StringComparison.OrdinalIgnoreCase)) return true;
				}
				return false;
			}
		}
	}
}
