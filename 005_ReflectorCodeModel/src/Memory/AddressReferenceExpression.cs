/*
 * Expression node wrapping an inner expression by reference, printed as *(inner). Equality and
 * hash depend only on the inner expression. StartIlOffset returns the inner offset when it is
 * non-negative, otherwise this node's own IlOffset.
 */
using System;

namespace Reflector.CodeModel.Memory
{
	public class AddressReferenceExpression : Expression, IAddressReferenceExpression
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

			IAddressReferenceExpression expression = obj as IAddressReferenceExpression;
			// Equal to any IAddressReferenceExpression whose inner expression is equal; this
			// node's Expression must be set.
			return expression != null && this.Expression.Equals(expression.Expression);
		}

		public override int GetHashCode()
		{
			return this.Expression.GetHashCode();
		}

		public override string ToString()
		{
			return "*(" + this.Expression.ToString() + ")";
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
