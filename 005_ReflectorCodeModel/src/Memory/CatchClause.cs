/*
 * Models one catch handler: the caught variable, an optional filter condition and the handler
 * body, with its own IL offset defaulting to -1. StartIlOffset prefers that offset, then the
 * body's start, and returns the negative own offset when neither is known. Equals treats Condition
 * as optional but requires Variable and Body to be non-null.
 */
using System;
namespace Reflector.CodeModel.Memory {
	public class CatchClause : ICatchClause {
		/// <summary>
		/// -1 means no offset has been assigned.
		/// </summary>
		private int m_IlOffset = -1;
		private IVariableDeclaration variable;
		private IExpression condition;
		private IBlockStatement body;

		public IVariableDeclaration Variable {
			get { return this.variable; }
			set { this.variable = value; }
		}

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
			ICatchClause catchClause = obj as ICatchClause;
			if (catchClause != null) {
				if (!this.Variable.Equals(catchClause.Variable)) {
					return false;
				}
				// Two clauses that both lack a condition count as equal here; one with and one
				// without a condition do not.
				if (this.Condition != null) {
					if (!this.Condition.Equals(catchClause.Condition)) {
						return false;
					}
				} else if (catchClause.Condition != null) {
					return false;
				}
				if (!this.Body.Equals(catchClause.Body)) {
					return false;
				}
				return true;
			}
			return false;
		}

		public override int GetHashCode() {
			return this.Body.GetHashCode();
		}

		#region IHasIlOffset Members

		public int IlOffset {
			get {
				return m_IlOffset;
			}
			set {
				m_IlOffset = value;
			}
		}

		public int StartIlOffset {
			get {
				if (m_IlOffset >= 0) {
					return m_IlOffset;
				} else if (body != null && body.StartIlOffset >= 0) {
					return body.StartIlOffset;
				} else {
					return m_IlOffset;
				}
			}
		}

		#endregion
	}
}
