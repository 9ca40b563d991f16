/*
 * Models a type test of an operand against a target type, printed as "(operand is Type)". Equality
 * requires a matching target type and operand, and both must be non-null when compared. The hash
 * uses only the operand, which stays consistent with Equals. StartIlOffset takes the operand's
 * start when it is non-negative and otherwise the base Expression value.
 */
using System;
using System.Diagnostics.CodeAnalysis;
namespace Reflector.CodeModel.Memory {
	public class CanCastExpression : Expression, ICanCastExpression, IHasIlOffset  {
		private IType targetType;
		private IExpression expression;

		public IType TargetType {
			get { return this.targetType; }
			set { this.targetType = value; }
		}

		public IExpression Expression {
			get { return this.expression; }
			set { this.expression = value; }
		}

		public override bool Equals(object obj) {
			if ((object) this == obj) {
				return true;
			}
			ICanCastExpression canCastExpression = obj as ICanCastExpression;
			return ((canCastExpression != null) && this.TargetType.Equals(canCastExpression.TargetType) && this.Expression.Equals(canCastExpression.Expression));
		}

		public override int GetHashCode() {
			return this.Expression.GetHashCode();
		}

		public override string ToString() {
			return ("(" + this.Expression.ToString() + " is " + this.TargetType.ToString() + ")");
		}

		public override int StartIlOffset {
			get {
				int offset = expression.StartIlOffset;
				if (offset >= 0) {
					return offset;
				} else {
					return base.StartIlOffset;
				}
			}
		}
	}
}
