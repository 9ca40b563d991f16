/*
 * Expression node that takes the address of an inner expression and prints as &(inner). Equality
 * and hash use only the inner expression. The start IL offset is the inner one when non-negative,
 * otherwise this node's own.
 */
using System;

namespace Reflector.CodeModel.Memory
{
	public class AddressOfExpression : Expression, IAddressOfExpression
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

			IAddressOfExpression expression = obj as IAddressOfExpression;
			// Equal to any IAddressOfExpression whose inner expression is equal; a null inner
			// expression here throws.
			return expression != null && this.Expression.Equals(expression.Expression);
		}

		public override int GetHashCode()
		{
			return this.Expression.GetHashCode();
		}

		public override string ToString()
		{
			return "&(" + this.Expression.ToString() + ")";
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
