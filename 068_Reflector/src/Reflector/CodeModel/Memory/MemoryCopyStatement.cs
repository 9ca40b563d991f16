/*
 * Models a memory copy statement built from destination, source and length expressions. All three
 * take part in equality, hashing and the start offset.
 */
using System;

namespace Reflector.CodeModel.Memory
{
	public class MemoryCopyStatement : Statement, IMemoryCopyStatement
	{
		private IExpression destination;
		private IExpression source;
		private IExpression length;
		
		public IExpression Destination
		{
			get { return destination; }
			set { destination = value; }
		}
		
		public IExpression Source
		{
			get { return source; }
			set { source = value; }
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
			IMemoryCopyStatement that = obj as IMemoryCopyStatement;
			if (that != null) {
				if (!Destination.Equals(that.Destination))
					return false;
				if (!Source.Equals(that.Source))
					return false;
				if (!Length.Equals(that.Length))
					return false;
				return true;
			}
			return false;
		}

		public override int GetHashCode() {
			return Destination.GetHashCode() + Source.GetHashCode() + Length.GetHashCode();
		}

		#endregion

		#region IHasIlOffset Members

		public override int StartIlOffset
		{
			get
			{
				// Takes the smallest non-negative offset among the statement and its three parts,
				// where negative means unknown. Example: base -1, destination 8, source 4, length
				// -1 gives 8, then 4, and the length is skipped, so the result is 4. If all four
				// are negative, the result is negative.
				int offset = base.StartIlOffset;
				int destinationOffset = destination.StartIlOffset;
				int sourceOffset = source.StartIlOffset;
				int lengthOffset = length.StartIlOffset;
				if (offset < 0 || destinationOffset >= 0 && destinationOffset < offset)
					offset = destinationOffset;
				if (offset < 0 || sourceOffset >= 0 && sourceOffset < offset)
					offset = sourceOffset;
				if (offset < 0 || lengthOffset >= 0 && lengthOffset < offset)
					offset = lengthOffset;
				return offset;
			}
		}

		#endregion
    }
}
