/*
 * Wraps a comment as a statement; equality, the hash and ToString all defer to the wrapped
 * comment, which must be set. It carries no IL position: IlOffset always reads -1 and discards
 * assignments, and StartIlOffset returns the same -1.
 */
using System.Diagnostics.CodeAnalysis;
namespace Reflector.CodeModel.Memory {
	public class CommentStatement : ICommentStatement {
		private IComment comment;

		public IComment Comment {
			get { return this.comment; }
			set { this.comment = value; }
		}

		public override bool Equals(object obj) {
			if ((object) this == obj) {
				return true;
			}
			ICommentStatement commentStatement = obj as ICommentStatement;
			if (commentStatement != null) {
				if (!this.Comment.Equals(commentStatement.Comment)) {
					return false;
				}
				return true;
			}
			return false;
		}

		public int IlOffset {
			get {
				return -1;
			}
			set {
			}
		}

		public int StartIlOffset {
			get {
				return IlOffset;
			}
		}

		public override int GetHashCode() {
			return this.Comment.GetHashCode();
		}

		public override string ToString() {
			return this.Comment.ToString();
		}
	}
}
