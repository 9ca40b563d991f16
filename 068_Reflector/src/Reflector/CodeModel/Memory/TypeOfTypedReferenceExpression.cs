/*
 * Expression node wrapping one inner expression, compared and hashed through that expression
 * alone, so Expression must be set first.
 */
using System;

namespace Reflector.CodeModel.Memory
{
	public class TypeOfTypedReferenceExpression : Expression, ITypeOfTypedReferenceExpression
	{
		public override bool Equals(object obj)
		{
			if (this == obj) return true;

			ITypeOfTypedReferenceExpression expression = obj as ITypeOfTypedReferenceExpression;

			if (expression != null)
				return this.Expression.Equals(expression.Expression);

			return false;
		}

		public override int GetHashCode()
		{
			return this.Expression.GetHashCode();
		}

		public IExpression Expression
		{
			get { return this.expression; }
			set { this.expression = value; }
		}

		/// <summary>
		/// Takes the earlier of this node's own offset and the inner expression's, treating
		/// negative offsets as absent. Examples: own 12 and inner 4 give 4, own -1 and inner 7 give
		/// 7, own 5 and inner -1 give 5.
		/// </summary>
		public override int StartIlOffset
		{
			get
			{
				int offset = base.StartIlOffset;

				int expressionOffset = this.expression.StartIlOffset;
				if (offset < 0 || (expressionOffset >= 0 && expressionOffset < offset))
				{
					offset = expressionOffset;
				}

				return offset;
			}
		}
		
		private IExpression expression;
	}
}
