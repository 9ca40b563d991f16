/*
 * Models a cast of an operand to a target type, printed as "((Type) operand)", together with a
 * lazily created list of elided IL offsets. Equality needs a matching target type and operand,
 * both non-null; the hash uses the operand alone, which stays consistent with Equals.
 * StartIlOffset takes the operand's start when it is non-negative, else the base value.
 */
using System;
using System.Collections;
using System.Diagnostics.CodeAnalysis;
namespace Reflector.CodeModel.Memory {
	public class CastExpression : Expression, ICastExpression, IHasIlOffset, IElidedOffsetInfo {
		private IType targetType;
		private IExpression expression;
		/// <summary>
		/// Null until the first offset is added; GetElidedOffsets then returns an empty array.
		/// </summary>
		private ArrayList m_ElidedOffsets;

		public IType TargetType {
			get { return this.targetType; }
			set { this.targetType = value; }
		}

		public IExpression Expression {
			get { return this.expression; }
			set { this.expression = value; }
		}

		#region IElidedOffsetInfo Members

		/// <summary>
		/// Duplicates are kept, in insertion order.
		/// </summary>
		public void AddElidedOffset(int offset) {
			if (m_ElidedOffsets == null) {
				m_ElidedOffsets = new ArrayList();
			}

			m_ElidedOffsets.Add(offset);
		}

		public void CopyElidedOffsets(IElidedOffsetInfo from) {
			if (from != null) {
				// A null source is skipped; its offsets are appended after those already held.
				foreach (int offset in from.GetElidedOffsets()) {
					AddElidedOffset(offset);
				}
			}
		}

		public int[] GetElidedOffsets() {
			if (m_ElidedOffsets == null) {
				return new int[0];
			}
			// Converts the boxed ints into a new int array on every call.
			return (int[]) m_ElidedOffsets.ToArray(typeof(int));
		}

		#endregion

		public override bool Equals(object obj) {
			if ((object) this == obj) {
				return true;
			}
			ICastExpression castExpression = obj as ICastExpression;
			return ((castExpression != null) && this.TargetType.Equals(castExpression.TargetType) && this.Expression.Equals(castExpression.Expression));
		}

		public override int GetHashCode() {
			return this.Expression.GetHashCode();
		}

		public override string ToString() {
			return ("((" + this.TargetType.ToString() + ") " + this.Expression.ToString() + ")");
		}

		public override int StartIlOffset {
			get {
				// Expression must be set before this is read.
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
