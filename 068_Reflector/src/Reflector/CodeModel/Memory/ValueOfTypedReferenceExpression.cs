/*
 * Expression node for reading a value out of a typed reference as a given target type, printed as
 * "__refvalue(expr, type)". Equals, GetHashCode and ToString all read both Expression and
 * TargetType, so both must be set. Equality needs both parts equal, and the hash adds their two
 * hashes.
 */
using System;

namespace Reflector.CodeModel.Memory
{
	public class ValueOfTypedReferenceExpression : Expression, IValueOfTypedReferenceExpression
	{
		public IExpression Expression
		{
			get { return this.expression; }
			set { this.expression = value; }
		}

		public IType TargetType
		{
			get { return this.targetType; }
			set { this.targetType = value; }
		}

		public override bool Equals(object obj)
		{
			if (this == obj) return true;

			IValueOfTypedReferenceExpression expression = obj as IValueOfTypedReferenceExpression;
			if (expression != null)
			{
				if (!this.Expression.Equals(expression.Expression)) return false;
				if (!this.TargetType.Equals(expression.TargetType)) return false;
				return true;
			}
			return false;
		}

		public override int GetHashCode()
		{
			return this.Expression.GetHashCode() + this.TargetType.GetHashCode();
		}

		public override string ToString()
		{
			return string.Concat("__refvalue(", this.Expression.ToString(), ", ", this.TargetType.ToString(), ")");
		}

		/// <summary>
		/// Returns the operand's start offset when it is non-negative, and otherwise this node's
		/// own. Examples: operand 3 gives 3; operand -1 and own 9 give 9.
		/// </summary>
		public override int StartIlOffset
		{
			get
			{
				int expressionOffset = this.expression.StartIlOffset;
				if (expressionOffset >= 0)
				{
					return expressionOffset;
				}
				return base.StartIlOffset;
			}
		}

		private IExpression expression;
		private IType targetType;
	}
}
