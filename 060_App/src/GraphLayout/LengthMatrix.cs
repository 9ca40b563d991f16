/*
 * Stores integer lengths in a rows-by-columns jagged array, addressed by index pairs or by two
 * segments' Ids. Indices outside the sizes given to the constructor make the array access throw.
 */
using Algorithms;

namespace GraphLayout
{
	internal class LengthMatrix
	{
		private int[][] lengths;

		public LengthMatrix(int size)
		{
			this.lengths = (int[][])UtilityHelpers.CreateJaggedArray(typeof(int), size, size);
		}

		public LengthMatrix(int rows, int columns)
		{
			this.lengths = (int[][])UtilityHelpers.CreateJaggedArray(typeof(int), rows, columns);
		}

		public virtual void Set(int row, int column, int value)
		{
			this.lengths[row][column] = value;
		}

		public virtual int Get(int row, int column)
		{
			return this.lengths[row][column];
		}

		public virtual int Get(Segment first, Segment second)
		{
			return this.Get(first.Id(), second.Id());
		}
	}
}
