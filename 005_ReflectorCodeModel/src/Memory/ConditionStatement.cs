/*
 * Models an if statement with a condition, a then block and an optional else block. Equals
 * requires a non-null Condition and Then but accepts a null Else on either side, and the hash uses
 * the condition alone. ToString prints the header, the then block, and an else part only when the
 * else block exists and holds at least one statement.
 */
using System;
using System.IO;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
namespace Reflector.CodeModel.Memory {
	public class ConditionStatement : Statement, IConditionStatement, IHasIlOffset {
		private IExpression condition;
		private IBlockStatement thenBlock;
		private IBlockStatement elseBlock;

		public IExpression Condition {
			get { return this.condition; }
			set {
				if (this.condition != value) {
					this.condition = value;
				}
			}
		}

		public IBlockStatement Then {
			get { return this.thenBlock; }
			set {
				if (this.thenBlock != value) {
					this.thenBlock = value;
				}
			}
		}

		public IBlockStatement Else {
			get { return this.elseBlock; }
			set {
				if (this.elseBlock != value) {
					this.elseBlock = value;
				}
			}
		}

		public override bool Equals(object obj) {
			if ((object) this == obj) {
				return true;
			}
			IConditionStatement conditionStatement = obj as IConditionStatement;
			if (conditionStatement != null) {
				if (!this.Condition.Equals(conditionStatement.Condition)) {
					return false;
				}
				if (!this.Then.Equals(conditionStatement.Then)) {
					return false;
				}
				// Else may be null in either object, as ToString also
				// accepts it.
				if (!object.Equals(this.Else, conditionStatement.Else)) {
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
				writer.Write("if (");
				// Passing the object lets TextWriter call ToString on it; a null condition or then
				// block writes nothing instead of throwing.
				writer.Write(this.Condition);
				writer.Write(")");
				writer.WriteLine();
				writer.Write(this.Then);
				// An empty else block prints nothing, so it reads the same as having no else.
				if ((this.Else != null) && (this.Else.Statements.Count > 0)) {
					writer.Write("else");
					writer.WriteLine();
					writer.Write(this.Else);
				}
				return writer.ToString();
			}
		}
	}
}
