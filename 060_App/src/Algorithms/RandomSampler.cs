/*
 * Extends the LcgRandom generator with a bounded integer draw and helpers built on it.
 * SampleDistinct picks distinct integers without replacement, RandomBoolArray sets a chosen number
 * of random flags through it, and the remaining helpers fill bins, scale ranges or permute arrays.
 */
using Collections;
using System;

namespace Algorithms
{
	internal class RandomSampler : LcgRandom
	{
		public RandomSampler()
		{
		}

		public RandomSampler(long seed)
			: base(seed)
		{
		}

		public override int NextInt(int n)
		{
			if (n <= 0)
			{
				throw new ArgumentException("n must be positive");
			}
			int bits;
			int result;
			do
			{
				bits = Next(31);
				result = bits % n;
			}
			while (bits - result + (n - 1) < 0);
			return result;
		}

		public virtual int[] SampleDistinct(int count, int min, int max)
		{
			// max is exclusive; after this it is the largest value allowed.
			max--;
			int[] pool;
			int[] sample = null;
			int range = max - min + 1;
			// Returns null when count is zero or negative or more values are asked for than the
			// range holds.
			if (range >= count && count > 0)
			{
				pool = new int[range];
				sample = new int[count];
				int i = 0;
				int value = min;
				while (i < range)
				{
					pool[i] = value;
					i++;
					value++;
				}
				int j = 0;
				int last = range - 1;
				while (j < count)
				{
					// Partial Fisher-Yates: the live pool shrinks by one each pick, and the picked
					// slot is filled with the last live entry. Example: min 0, max 5, count 2
					// gives pool 0..4; drawing index 1 takes 1, moves 4 into slot 1 and leaves
					// 0,4,2,3 live.
					int index = NextInt(last + 1);
					sample[j] = pool[index];
					if (index < last)
					{
						pool[index] = pool[last];
					}
					j++;
					last--;
				}
			}
			return sample;
		}

		public virtual bool[] RandomBoolArray(int length, int trueCount)
		{
			if (trueCount > length)
			{
				throw new Exception("YRandom.getBoolArray( " + length + ", " + trueCount + " )");
			}
			int[] indices = SampleDistinct(trueCount, 0, length);
			bool[] result = new bool[length];
			// trueCount zero makes SampleDistinct return null, leaving every entry false.
			if (indices != null)
			{
				for (int i = 0; i < indices.Length; i++)
				{
					result[indices[i]] = true;
				}
			}
			return result;
		}

		public virtual int[] RandomCounts(int bins, int total)
		{
			int[] array = new int[bins];
			// Each of the total units lands in a random bin; with zero bins and total above zero,
			// NextInt throws.
			for (int i = 0; i < total; i++)
			{
				array[NextInt(array.Length)]++;
			}
			return array;
		}

		public virtual double NextDoubleInRange(double min, double max)
		{
			return NextDouble() * (max - min) + min;
		}

		public virtual int NextIntInRange(int min, int max)
		{
			// max is exclusive, and NextInt throws when max is not greater than min.
			return NextInt(max - min) + min;
		}

		/// <summary>
		/// Two passes, forward then backward, each swapping every position with one drawn from the
		/// whole array.
		/// </summary>
		public virtual void Shuffle(object[] items)
		{
			for (int i = 0; i < items.Length; i++)
			{
				int other = NextInt(items.Length);
				object held = items[i];
				items[i] = items[other];
				items[other] = held;
			}
			for (int j = items.Length - 1; j >= 0; j--)
			{
				int other = NextInt(items.Length);
				object held = items[j];
				items[j] = items[other];
				items[other] = held;
			}
		}
	}
}
