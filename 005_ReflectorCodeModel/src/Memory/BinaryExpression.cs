/*
 * Models a binary operation as a left operand, an operator and a right operand, and keeps a lazily
 * created list of extra IL offsets recorded through AddElidedOffset. StartIlOffset prefers the
 * smallest non-negative start offset of the two operands and falls back to the base Expression
 * value only when neither operand has one. Equals compares the operator, the left side and the
 * right side structurally, while GetHashCode uses the operator alone, so equal expressions always
 * hash alike. ToString renders the tree recursively in fully parenthesized infix form.
 */
using System.Collections;
using System;
using System.IO;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
namespace Reflector.CodeModel.Memory {
	public class BinaryExpression : Expression, IBinaryExpression, IHasIlOffset, IElidedOffsetInfo {
		private IExpression left;
		private IExpression right;
		private BinaryOperator operatorType;
		/// <summary>
		/// Stays null until the first AddElidedOffset call, so expressions without elided offsets
		/// allocate no list.
		/// </summary>
		private ArrayList m_ElidedOffsets;

		public override int StartIlOffset {
			get {
				// Both operands must be non-null here. Example: left 12 and right 4 gives 4; left
				// -1 and right 7 makes the minimum negative, fails the left test and returns 7.
				int leftOffset = left.StartIlOffset;
				int rightOffset = right.StartIlOffset;
				int minOffset = Math.Min(leftOffset, rightOffset);
				if (minOffset >= 0) {
					return minOffset;
				} else if (leftOffset >= 0) {
					return leftOffset;
				} else if (rightOffset >= 0) {
					return rightOffset;
				} else {
					return base.StartIlOffset;
				}
			}
		}
		
		public IExpression Left {
			get { return this.left; }
			set {
				if (this.left != value) {
					this.left = value;
				}
			}
		}

		public IExpression Right {
			get { return this.right; }
			set {
				if (this.right != value) {
					this.right = value;
				}
			}
		}

		public BinaryOperator Operator {
			get { return this.operatorType; }
			set {
				if (this.operatorType != value) {
					this.operatorType = value;
				}
			}
		}

		#region IElidedOffsetInfo Members

		/// <summary>
		/// Appends without checking for duplicates, so an offset added twice is reported twice by
		/// GetElidedOffsets.
		/// </summary>
		public void AddElidedOffset(int offset) {
			if (m_ElidedOffsets == null) {
				m_ElidedOffsets = new ArrayList();
			}

			m_ElidedOffsets.Add(offset);
		}

		public void CopyElidedOffsets(IElidedOffsetInfo from) {
			if (from != null) {
				// A null source is ignored; otherwise its offsets are appended after any already
				// held, in the source's order.
				foreach (int offset in from.GetElidedOffsets()) {
					AddElidedOffset(offset);
				}
			}
		}

		public int[] GetElidedOffsets() {
			if (m_ElidedOffsets == null) {
				return new int[0];
			}
			// ToArray with typeof(int) unboxes the stored ints into a typed int array, a fresh
			// copy on each call.
			return (int[]) m_ElidedOffsets.ToArray(typeof(int));
		}

		#endregion

		public override bool Equals(object obj) {
			if ((object) this == obj) {
				return true;
			}
			IBinaryExpression binaryExpression = obj as IBinaryExpression;
			if (binaryExpression != null) {
				if (!this.Operator.Equals(binaryExpression.Operator)) {
					return false;
				}
				// Left and Right must be non-null, since Equals is called on them.
				if (!this.Left.Equals(binaryExpression.Left)) {
					return false;
				}
				if (!this.Right.Equals(binaryExpression.Right)) {
					return false;
				}
				return true;
			}
			return false;
		}

		public override int GetHashCode() {
			// Hashing only the operator is coarse but agrees with Equals, which requires the
			// operators to match.
			return this.Operator.GetHashCode();
		}

		public override string ToString() {
			using (StringWriter writer = new StringWriter(CultureInfo.InvariantCulture)) {
				writer.Write("(");
				writer.Write(this.Left.ToString());
				writer.Write(" ");
				switch (this.Operator) {
					case BinaryOperator.IdentityEquality:
					// Identity and value equality print the same symbol, so the text does not tell
					// them apart; the same holds for the two inequality kinds below.
					case BinaryOperator.ValueEquality:
						writer.Write("==");
						break;

					case BinaryOperator.IdentityInequality:
					case BinaryOperator.ValueInequality:
						writer.Write("!=");
						break;

					case BinaryOperator.BooleanOr:
						writer.Write("||");
						break;

					case BinaryOperator.BooleanAnd:
						writer.Write("&&");
						break;

					case BinaryOperator.BitwiseOr:
						writer.Write("|");
						break;

					case BinaryOperator.BitwiseAnd:
						writer.Write("&");
						break;

					case BinaryOperator.BitwiseExclusiveOr:
						writer.Write("^");
						break;

					case BinaryOperator.Add:
						writer.Write("+");
						break;

					case BinaryOperator.Subtract:
						writer.Write("-");
						break;

					case BinaryOperator.Multiply:
						writer.Write("*");
						break;

					case BinaryOperator.Divide:
						writer.Write("/");
						break;

					case BinaryOperator.Modulus:
						writer.Write("%");
						break;

					case BinaryOperator.LessThan:
						writer.Write("<");
						break;

					case BinaryOperator.LessThanOrEqual:
						writer.Write("<=");
						break;

					case BinaryOperator.GreaterThan:
						writer.Write(">");
						break;

					case BinaryOperator.GreaterThanOrEqual:
						writer.Write(">=");
						break;

					case BinaryOperator.ShiftLeft:
						writer.Write("<<");
						break;

					case BinaryOperator.ShiftRight:
						writer.Write(">>");
						break;

					default:
						// Operators without a symbol in this switch are shown by their enum name.
						writer.Write(this.Operator.ToString());
						break;
				}
				writer.Write(" ");
				writer.Write(this.Right.ToString());
				writer.Write(")");
				return writer.ToString();
			}
		}
	}
}
