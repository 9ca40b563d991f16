/*
 * Models a memory initialize statement built from offset, value and length expressions. All three
 * take part in equality, hashing and the start offset.
 */
using System;

namespace Reflector.CodeModel.Memory
{
	public class MemoryInitializeStatement : Statement, IMemoryInitializeStatement
	{
		private IExpression offset;
		private IExpression value;
		private IExpression length;
		public IExpression Offset
		{
			get { return offset; }
			set { offset = value; }
		}

		public IExpression Value
		{
			get { return value; }
			set { this.value = value; }
		}
		public IExpression Length
		{
			get { return length; }
			set { length = value; }
		}

		#region Overrides
		public override bool Equals(object obj) {
			if (this == obj)
				return true;
			IMemoryInitializeStatement that = obj as IMemoryInitializeStatement;
			if (that != null) {
				if (!Offset.Equals(that.Offset))
					return false;
				if (!Value.Equals(that.Value))
					return false;
				if (!Length.Equals(that.Length))
					return false;
				return true;
			}
			return false;
		}

		public override int GetHashCode() {
			return Offset.GetHashCode() + Value.GetHashCode() + Length.GetHashCode();
		}

		#endregion

		#region IHasIlOffset Members

		public override int StartIlOffset
		{
			get
			{
				// offsetOffset is the start offset of the Offset expression. The lowest
				// non-negative offset wins: base 12, Offset part -1, value 10, length 11 keeps 12,
				// then drops to 10, and 11 is not lower, so the result is 10.
				int offset = base.StartIlOffset;
				int offsetOffset = this.offset.StartIlOffset;
				int valueOffset = this.value.StartIlOffset;
				int lengthOffset = this.length.StartIlOffset;
				if (offset < 0 || offsetOffset >= 0 && offsetOffset < offset)
					offset = offsetOffset;
				if (offset < 0 || valueOffset >= 0 && valueOffset < offset)
					offset = valueOffset;
				if (offset < 0 || lengthOffset >= 0 && lengthOffset < offset)
					offset = lengthOffset;
				return offset;
			}
		}

		#endregion
    }
}
