/*
 * Pairs a condition with the block that runs when it holds. Equals requires both Condition and
 * Body to be non-null and equal, and the hash uses the body alone. ToString prints "case", the
 * condition and a colon on one line, followed directly by the body's text.
 */
using System;
using System.IO;
namespace Reflector.CodeModel.Memory {
	public class ConditionCase : IConditionCase {
		private IExpression condition;
		private IBlockStatement body;

		public IExpression Condition {
			get { return this.condition; }
			set { this.condition = value; }
		}

		public IBlockStatement Body {
			get { return this.body; }
			set { this.body = value; }
		}

		public override bool Equals(object obj) {
			if ((object) this == obj) {
				return true;
			}
			IConditionCase conditionCase = obj as IConditionCase;
			if (conditionCase != null) {
				if (!this.Condition.Equals(conditionCase.Condition)) {
					return false;
				}
				if (!this.Body.Equals(conditionCase.Body)) {
					return false;
				}
				return true;
			}
			return false;
		}

		public override int GetHashCode() {
			return this.Body.GetHashCode();
		}

		public override string ToString() {
			using (StringWriter writer = new StringWriter()) {
				writer.Write("case ");
				writer.Write(this.Condition.ToString());
				writer.Write(":");
				writer.WriteLine();
				writer.Write(this.Body.ToString());
				return writer.ToString();
			}
		}
	}
}
