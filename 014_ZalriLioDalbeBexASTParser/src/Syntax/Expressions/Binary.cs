using System;
using antlr.collections;

namespace ZalriLio.DalbeBex.ASTParser.Syntax.Expressions
{
	/// <summary>An operator with a left and a right operand, its first and second children.</summary>
	[Serializable]
	public class Binary : Node
	{
		public Node LHS
		{
			get { return getFirstChild() as Node; }
		}

		public Node RHS
		{
			get
			{
				Element first = getFirstChild();
				return first == null ? null : first.getNextSibling() as Node;
			}
		}

		public BinaryOperator OperatorType
		{
			get
			{
				switch (Type)
				{
					case StructureParserTokenTypes.PLUS: return BinaryOperator.Add;
					case StructureParserTokenTypes.MINUS: return BinaryOperator.Subtract;
					case StructureParserTokenTypes.STAR: return BinaryOperator.Multiply;
					case StructureParserTokenTypes.DIVIDE: return BinaryOperator.Divide;
					case StructureParserTokenTypes.Modulo: return BinaryOperator.Modulo;
					case StructureParserTokenTypes.AMPERSAND: return BinaryOperator.BitwiseAnd;
					case StructureParserTokenTypes.VERTICALLINE: return BinaryOperator.BitwiseOr;
					case StructureParserTokenTypes.CIRCUMFLEX: return BinaryOperator.BitwiseXor;
					case StructureParserTokenTypes.EQUALS: return BinaryOperator.Equals;
					case StructureParserTokenTypes.NotEquals: return BinaryOperator.NotEquals;
					case StructureParserTokenTypes.GREATERTHAN: return BinaryOperator.GreaterThan;
					case StructureParserTokenTypes.LESSTHAN: return BinaryOperator.LessThan;
					case StructureParserTokenTypes.GreaterThanOrEqual: return BinaryOperator.GreaterThanOrEqualTo;
					case StructureParserTokenTypes.LessThanOrEqual: return BinaryOperator.LessThanOrEqualTo;
					case StructureParserTokenTypes.EqualsPercentPercent: return BinaryOperator.EqualsPercentPercent;
					case StructureParserTokenTypes.LOJ: return BinaryOperator.LeftOuterJoin;
					case StructureParserTokenTypes.ROJ: return BinaryOperator.RightOuterJoin;
					case StructureParserTokenTypes.AND: return BinaryOperator.And;
					case StructureParserTokenTypes.OR: return BinaryOperator.Or;
					default: return BinaryOperator.Unknown;
				}
			}
		}

		public override AST CheckStructure()
		{
			AST result = base.CheckStructure();
			if (result == null)
			{
				if (LHS == null || RHS == null) return this;
				if (RHS.getNextSibling() != null) return this;
			}
			return result;
		}
	}
}
