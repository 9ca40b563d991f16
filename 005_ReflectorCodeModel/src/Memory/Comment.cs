/*
 * Holds the text of a source comment and prints it after "// "; equality and the hash both use the
 * text, which must be non-null for them, compared with case-sensitive string equality.
 */
using System;
namespace Reflector.CodeModel.Memory {
	public class Comment : IComment {
		private string text;

		public string Text {
			get { return this.text; }
			set { this.text = value; }
		}

		public override bool Equals(object obj) {
			if ((object) this == obj) {
				return true;
			}
			IComment comment = obj as IComment;
			if (comment != null) {
				if (!this.Text.Equals(comment.Text)) {
					return false;
				}
				return true;
			}
			return false;
		}

		public override int GetHashCode() {
			return this.Text.GetHashCode();
		}

		public override string ToString() {
			return ("// " + this.text);
		}
	}
}
