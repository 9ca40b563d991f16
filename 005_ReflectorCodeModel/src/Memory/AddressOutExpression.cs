/*
 * Expression node for passing an inner expression as an out argument, printed as "out " followed
 * by the inner text. Equality and hash use only the inner expression. The start offset comes from
 * the inner expression unless it is negative.
 */
using System;

namespace Reflector.CodeModel.Memory
{
	public class AddressOutExpression : Expression, IAddressOutExpression
	{
		private IExpression expression;
		public IExpression Expression
		{
			get
			{
				return this.expression;
			}
			set
			{
				if (this.expression != value)
				{
					this.expression = value;
				}
			}
		}

		public override bool Equals(object obj)
		{
			if (this == obj)
			{
				return true;
			}

			IAddressOutExpression expression = obj as IAddressOutExpression;
			// Equal to any IAddressOutExpression whose inner expression is equal; this node's
			// Expression must be set.
			return expression != null && this.Expression.Equals(expression.Expression);
		}

		public override int GetHashCode()
		{
			return this.Expression.GetHashCode();
		}

		public override string ToString()
		{
			return "out " + this.Expression.ToString();
		}

		public override int StartIlOffset
		{
			get
			{
				int offset = this.expression.StartIlOffset;
				if (offset >= 0)
				{
					return offset;
				}

				return base.StartIlOffset;
			}
		}
	}
}
