/*
 * Represents a debugger break statement whose only state is an IL offset, -1 until assigned.
 * Equality ignores that offset, so every IDebugBreakStatement equals every other and all hash to
 * 0; StartIlOffset is simply the stored offset, and ToString prints the keyword line with a
 * trailing newline.
 */
using System;
using System.IO;
using System.Diagnostics.CodeAnalysis;
namespace Reflector.CodeModel.Memory {
	public class DebugBreakStatement : IDebugBreakStatement {
		private int m_Offset = -1;

		public override bool Equals(object obj) {
			if ((object) this == obj) {
				return true;
			}
			IDebugBreakStatement debugBreakStatement = obj as IDebugBreakStatement;
			if (debugBreakStatement != null) {
				return true;
			}
			return false;
		}

		#region IHasIlOffset Members

		public int IlOffset {
			get {
				return m_Offset;
			}
			set {
				m_Offset = value;
			}
		}

		public int StartIlOffset {
			get {
				return m_Offset;
			}
		}

		#endregion

		public override int GetHashCode() {
			return 0;
		}

		public override string ToString() {
			using (StringWriter writer = new StringWriter()) {
				writer.Write("debug;");
				writer.WriteLine();
				return writer.ToString();
			}
		}
	}
}
