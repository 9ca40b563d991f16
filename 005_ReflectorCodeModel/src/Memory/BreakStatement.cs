/*
 * Represents a break statement carrying no data, so every IBreakStatement equals every other one
 * and all share the hash code 0; ToString prints the keyword line ending with a newline.
 */
using System;
using System.IO;
using System.Diagnostics.CodeAnalysis;
namespace Reflector.CodeModel.Memory {
	public class BreakStatement : Statement, IBreakStatement, IHasIlOffset {
		public override bool Equals(object obj) {
			if ((object) this == obj) {
				return true;
			}
			IBreakStatement breakStatement = obj as IBreakStatement;
			if (breakStatement != null) {
				return true;
			}
			return false;
		}

		public override int GetHashCode() {
			return 0;
		}

		public override string ToString() {
			using (StringWriter writer = new StringWriter()) {
				writer.Write("break;");
				writer.WriteLine();
				return writer.ToString();
			}
		}
	}
}
