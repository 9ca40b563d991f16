using System;

namespace GraphLayout
{
	/// <summary>
	/// A fixed-size set of bits: single bits and ranges (from inclusive, to exclusive) set and
	/// cleared, the next set bit from an index, and the number of set bits. Written from its callers
	/// (the class was in no file): the component packer's occupancy grids and the orthogonal router's
	/// open edges.
	/// </summary>
	internal class BitVector
	{
		private readonly ulong[] words;

		private readonly int size;

		public BitVector(int size)
		{
			this.size = size;
			words = new ulong[(size + 63) / 64];
		}

		public virtual bool Get(int index)
		{
			return (words[index >> 6] & (1UL << (index & 63))) != 0;
		}

		public virtual void Set(int index)
		{
			CheckIndex(index);
			words[index >> 6] |= 1UL << (index & 63);
		}

		public virtual void Clear(int index)
		{
			CheckIndex(index);
			words[index >> 6] &= ~(1UL << (index & 63));
		}

		public virtual void Set(int from, int to)
		{
			for (int i = from; i < to; i++)
			{
				Set(i);
			}
		}

		public virtual void Clear(int from, int to)
		{
			for (int i = from; i < to; i++)
			{
				Clear(i);
			}
		}

		/// <summary>
		/// The first set bit at or after from, or -1 when there is none.
		/// </summary>
		public virtual int NextSetBit(int from)
		{
			for (int i = Math.Max(from, 0); i < size; i++)
			{
				if (Get(i))
				{
					return i;
				}
			}
			return -1;
		}

		public virtual int Cardinality()
		{
			int count = 0;
			for (int i = NextSetBit(0); i >= 0; i = NextSetBit(i + 1))
			{
				count++;
			}
			return count;
		}

		private void CheckIndex(int index)
		{
			if (index < 0 || index >= size)
			{
				throw new IndexOutOfRangeException();
			}
		}
	}
}
