/*
 * Models a ternary conditional with condition, then and else operands. StartIlOffset takes the
 * smallest non-negative offset among the base Expression value and all three operands, so all
 * three must be set before it is read. Equals compares the three parts in order and the hash uses
 * the condition only, which agrees with Equals. ToString fully parenthesizes each part and shows a
 * missing then or else branch as "?", but still needs a condition.
 */
using System;
using System.IO;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
namespace Reflector.CodeModel.Memory {
	public class ConditionExpression : Expression, IConditionExpression, IHasIlOffset {
		private IExpression condition;
		private IExpression thenExpression;
		private IExpression elseExpression;

		public override int StartIlOffset {
			get {
				int offset = base.StartIlOffset;

				// Example: base -1, condition 10, then 3, else 8: offset becomes 10, then 3, and 8
				// does not replace it, so 3 is returned.
				int condOffset = condition.StartIlOffset;
				if (condOffset >= 0) {
					if (offset < 0 || condOffset < offset) { offset = condOffset; }
				}

				int thenOffset = thenExpression.StartIlOffset;
				if (thenOffset >= 0) {
					if (offset < 0 || thenOffset < offset) { offset = thenOffset; }
				}

				int elseOffset = elseExpression.StartIlOffset;
				if (elseOffset >= 0) {
					if (offset < 0 || elseOffset < offset) { offset = elseOffset; }
				}

				return offset;
			}
		}

		public IExpression Condition {
			get { return this.condition; }
			set {
				if (this.condition != value) {
					this.condition = value;
				}
			}
		}

		public IExpression Then {
			get { return this.thenExpression; }
			set {
				if (this.thenExpression != value) {
					this.thenExpression = value;
				}
			}
		}

		public IExpression Else {
			get { return this.elseExpression; }
			set {
				if (this.elseExpression != value) {
					this.elseExpression = value;
				}
			}
		}

		#region Overridden members from System.Object.

		public override bool Equals(object obj) {
			if ((object) this == obj) {
				return true;
			}
			IConditionExpression conditionExpression = obj as IConditionExpression;
			if (conditionExpression != null) {
				if (!this.Condition.Equals(conditionExpression.Condition)) {
					return false;
				}
				if (!this.Then.Equals(conditionExpression.Then)) {
					return false;
				}
				if (!this.Else.Equals(conditionExpression.Else)) {
					return false;
				}
				return true;
			}
			return false;
		}

		public override int GetHashCode() {
			return this.Condition.GetHashCode();
		}

		public override string ToString() {
			using (StringWriter writer = new StringWriter(CultureInfo.InvariantCulture)) {
				writer.Write("(");
				writer.Write(this.Condition.ToString());
				writer.Write(") ? (");
				// Then and Else may be null only for printing; Equals and StartIlOffset
				// dereference them.
				writer.Write((this.Then == null) ? "?" : this.Then.ToString());
				writer.Write(") : (");
				writer.Write((this.Else == null) ? "?" : this.Else.ToString());
				writer.Write(")");
				return writer.ToString();
			}
		}

		#endregion
	}
}
