/*
 * Represents a continue statement with no data: every IContinueStatement equals every other, all
 * share hash code 0, and ToString prints the keyword followed by a newline.
 */
using System;
using System.IO;
using System.Diagnostics.CodeAnalysis;
namespace Reflector.CodeModel.Memory {
	public class ContinueStatement : Statement, IContinueStatement, IHasIlOffset {
		public override bool Equals(object obj) {
			if ((object) this == obj) {
				return true;
			}
			IContinueStatement continueStatement = obj as IContinueStatement;
			if (continueStatement != null) {
				return true;
			}
			return false;
		}

		public override int GetHashCode() {
			return 0;
		}

		public override string ToString() {
			using (StringWriter writer = new StringWriter()) {
				writer.Write("continue");
				writer.WriteLine();
				return writer.ToString();
			}
		}
	}
}
