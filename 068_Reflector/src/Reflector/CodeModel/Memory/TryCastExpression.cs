/*
 * Models an "as" cast, printed as "(expr as T)". Equality needs both the target type and the
 * operand to match, while the hash uses the operand only, so equal casts hash alike. The start IL
 * offset is the earlier of the cast's own offset and the operand's.
 */
using System;

namespace Reflector.CodeModel.Memory
{
	public class TryCastExpression : Expression, ITryCastExpression
	{
		#region TargetType

		private IType targetType;

		public IType TargetType
		{
			get { return this.targetType; }
			set
			{
				if (this.targetType != value)
					this.targetType = value;
			}
		}

		#endregion

		#region Expression

		private IExpression expression;

		public IExpression Expression
		{
			get { return this.expression; }
			set
			{
				if (this.expression != value)
					this.expression = value;
			}
		}

		#endregion

		#region IEquatable Members

		public override bool Equals(object obj)
		{
			if (this == obj)
				return true;

			ITryCastExpression other = obj as ITryCastExpression;
			if (other != null)
			{
				// The target type is checked before the operand, so a type mismatch skips
				// comparing the operand.
				if (!this.TargetType.Equals(other.TargetType))
					return false;
				if (!this.Expression.Equals(other.Expression))
					return false;
				return true;
			}
			return false;
		}

		public override int GetHashCode()
		{
			return this.Expression.GetHashCode();
		}

		#endregion

		#region ToString

		public override string ToString()
		{
			return "(" + this.Expression.ToString() + " as " + this.TargetType.ToString() + ")";
		}

		#endregion

		#region IHasIlOffset Members

		public override int StartIlOffset
		{
			get
			{
				int sourceOffset = base.StartIlOffset;
				int expressionOffset = this.expression.StartIlOffset;

				// Picks the earliest known position. For example, own -1 and operand 7 give 7; own
				// 11 and operand 7 give 7; own 4 and operand -1 give 4.
				if (sourceOffset < 0 || (expressionOffset >= 0 && expressionOffset < sourceOffset))
					sourceOffset = expressionOffset;

				return sourceOffset;
			}
		}

		#endregion
	}
}
