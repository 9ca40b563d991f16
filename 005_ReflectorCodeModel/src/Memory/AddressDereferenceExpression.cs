/*
 * Expression node that dereferences an inner expression and prints as *(inner). Equality and hash
 * come only from the inner expression. StartIlOffset prefers the inner expression's offset and
 * falls back to this node's own IlOffset when that offset is negative.
 */
using System;

namespace Reflector.CodeModel.Memory
{
	public class AddressDereferenceExpression : Expression, IAddressDereferenceExpression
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

			IAddressDereferenceExpression expression = obj as IAddressDereferenceExpression;
			// Any IAddressDereferenceExpression with an equal inner expression counts as equal.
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
