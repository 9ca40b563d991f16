/*
 * CONVERT expression with the target type as first child, the operand second and an optional style
 * third.
 */
using System;
using ZalriLio.DalbeBex.ASTParser.Syntax.DataType;

namespace ZalriLio.DalbeBex.ASTParser.Syntax.Expressions
{
	[Serializable]
	public sealed class ConvertFunction : TypeCast
	{
		public override DataType.DataType CastTo
		{
			get { return FirstChild as DataType.DataType; }
		}

		public override Expression Expression
		{
			get { return FirstChild.NextSibling as Expression; }
		}

		public Expression Style
		{
			get { return FirstChild.NextSibling.NextSibling as Expression; }
		}

		protected override Node[] CacheAppliesTo()
		{
			// With a style present, both the operand and style roots are reported; otherwise
			// TypeCast's own choice applies.
			if(Style != null)
				return new Node[] { Expression.Root, Style.Root };
			return base.CacheAppliesTo();
		}
	}
}
