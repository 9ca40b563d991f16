/*
 * TypeCast whose first child is the expression and whose second is the target data type. A child
 * of the wrong type reads as null, and TypeCast.CheckStructure rejects that.
 */
using ZalriLio.DalbeBex.ASTParser.Syntax.DataType;
using ZalriLio.DalbeBex.ASTParser.Syntax.Tables;
using antlr.collections;

namespace ZalriLio.DalbeBex.ASTParser.Syntax.Expressions
{
	[System.Serializable]
	public sealed class ParseFunction : TypeCast
	{
		#region Overrides of TypeCast

		public override DataType.DataType CastTo
		{
			get
			{
				return getFirstChild().getNextSibling() as DataType.DataType;
			}
		}

		public override Expression Expression
		{
			get
			{
				return getFirstChild() as Expression;
			}
		}

		#endregion
	}
}
