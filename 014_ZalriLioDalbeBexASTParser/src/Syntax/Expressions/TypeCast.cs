/*
 * Abstract cast node. Subclasses say where CastTo and Expression sit, CheckStructure rejects a
 * node missing either, and the single operand is the Expression's root.
 */
using ZalriLio.DalbeBex.ASTParser.Syntax.DataType;
using ZalriLio.DalbeBex.ASTParser.Syntax.Tables;
using antlr.collections;

namespace ZalriLio.DalbeBex.ASTParser.Syntax.Expressions
{
	public abstract class TypeCast : Node
	{
		#region Overrides of Cacheable

		public override AST CheckStructure()
		{
			var result = base.CheckStructure();
			if (result == null)
			{
                if (CastTo == null)
                    return this;
				if (Expression == null)
					return this;
			}
			return result;
		}

		#endregion

		#region Overrides of Node

		protected override Node[] CacheAppliesTo()
		{
			// A null Expression throws here. Node's AppliesTo probe catches this and reports the
			// node malformed before the explicit null check runs.
			return new[] { Expression.Root };
		}

		#endregion

		public abstract DataType.DataType CastTo
		{
			get;
		}
		public abstract Expression Expression
		{
			get;
		}
	}
}
