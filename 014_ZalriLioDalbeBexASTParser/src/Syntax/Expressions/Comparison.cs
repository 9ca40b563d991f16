/*
 * Validates a binary comparison: the node itself must be boolean, its operator cannot be And or
 * Or, and neither operand may be boolean.
 */
using System;

namespace ZalriLio.DalbeBex.ASTParser.Syntax.Expressions
{
	[Serializable]
	public class Comparison : Binary
	{
		public override antlr.collections.AST CheckStructure()
		{
			antlr.collections.AST tmp;
			if((tmp = base.CheckStructure()) == null)
			{
				if(!IsBoolean)
					return this;
				if(OperatorType == BinaryOperator.And || OperatorType == BinaryOperator.Or)
					return this;
				if(LHS.IsBoolean)
					return this;
				if(RHS.IsBoolean)
					return this;
			}
			return tmp;
		}
	}
}
