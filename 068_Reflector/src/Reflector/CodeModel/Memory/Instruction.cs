/*
 * Holds one IL instruction as an offset, a numeric code and an optional operand value. Equality
 * compares all three, and a null operand matches only another null. The hash sums code and offset
 * and leaves the operand out.
 */
using System;
using System.Globalization;
using System.IO;

namespace Reflector.CodeModel.Memory
{
	public class Instruction : IInstruction
	{
		private int offset;
		private int code;
		private object value;
		
		public int Offset
		{
			get { return offset; }
			set { offset = value; }
		}
		
		public int Code
		{
			get { return code; }
			set { code = value; }
		}
		
		public object Value
		{
			get { return this.value; }
			set { this.value = value; }
		}

		#region Overrides
		public override bool Equals(object obj) {
			if (this == obj)
				return true;
			IInstruction that = obj as IInstruction;
			if (that != null) {
				if (!this.Offset.Equals(that.Offset))
					return false;
				if (!this.Code.Equals(that.Code))
					return false;
				if (this.Value == null ? that.Value != null : !this.Value.Equals(that.Value))
					return false;
				return true;
			}
			return false;
		}

		public override int GetHashCode() {
			return Code.GetHashCode() + Offset.GetHashCode();
		}
		public override string ToString()
		{
			object value = this.Value;
			string text;
			using (StringWriter writer = new StringWriter(CultureInfo.InvariantCulture))
			{
				// Offset and code are written as four-digit hex, so offset 16 with code 42 and no
				// operand gives IL_0010: 002A. An operand is appended after a space.
				writer.Write("IL_" + Offset.ToString("X4", CultureInfo.InvariantCulture) + ": ");
				writer.Write(code.ToString("X4", CultureInfo.InvariantCulture));
				if (value != null)
				{
					writer.Write(" ");
					writer.Write(value.ToString());
				}
				text = writer.ToString();
			}
			return text;
		}
		#endregion
	}
}
