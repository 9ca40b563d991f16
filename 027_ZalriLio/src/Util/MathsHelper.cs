using System;

namespace ZalriLio.Util
{
	/// <summary>
	/// Helper type offering a number of mathematic methods.
	/// </summary>
	public static class MathsHelper
	{
		/// <summary>Implements <a href="http://en.wikipedia.org/wiki/Factorial">the factorial function</a>.</summary>
		/// <param name="number">The number to factorial.</param>
		/// <returns>The factorial value of the number.</returns>
		/// <exception cref="ArgumentOutOfRangeException"><paramref name="number"/>is negative.</exception>
		public static int Factorial(int number)
		{
			if (number < 0)
			{
				throw new ArgumentOutOfRangeException(
					"number",
					number,
					"number must be a natural (i.e. non-negative) number.");
			}

			// Factorial(0) is 1 because the loop does not run. An int holds results only up to 12!
			// = 479001600, and 13! exceeds int.MaxValue.
			int result = 1;
			for (int i = 1; i <= number; i++)
			{
				result *= i;
			}
			return result;
		}

		/// <summary>Implements <a href="http://en.wikipedia.org/wiki/Binomial_coefficient">the binomial coefficient</a>.</summary>
		/// <param name="setSize">The size of the superset from which combinations will be make.</param>
		/// <param name="subsetSize">The size of each subset chosen.</param>
		/// <returns>The number of possible combinations of <paramref name="subsetSize"/> from <paramref name="setSize"/>.</returns>
		/// <exception cref="ArgumentOutOfRangeException"><paramref name="setSize"/>is negative.</exception>
		/// <exception cref="ArgumentOutOfRangeException"><paramref name="subsetSize"/>is negative.</exception>
		/// <exception cref="ArgumentOutOfRangeException"><paramref name="subsetSize"/>is greater than <paramref name="setSize"/>.</exception>
		public static int NumberOfCombinations(int setSize, int subsetSize)
		{
			if (setSize < 0)
			{
				throw new ArgumentOutOfRangeException(
					"setSize",
					setSize,
					"setSize must be a natural (i.e. non-negative) number.");
			}

			if (subsetSize < 0)
			{
				throw new ArgumentOutOfRangeException(
					"subsetSize",
					subsetSize,
					"subsetSize must be a natural (i.e. non-negative) number.");
			}

			if (subsetSize > setSize)
			{
				throw new ArgumentOutOfRangeException(
					"subsetSize",
					subsetSize,
					string.Format(
						"subsetSize must be less than or equal to set size: {0} is not less than or equal to {1}.",
						subsetSize,
						setSize));
			}

			// Example: setSize 5, subsetSize 2 gives (4 / 1) * 5 / 2 = 10. A subsetSize of 0 or
			// setSize gives 1. The product is built one factor at a time in a long, so results
			// are exact whenever they fit in an int.
			long result = 1;
			int k = Math.Min(subsetSize, setSize - subsetSize);
			for (int i = 1; i <= k; i++)
			{
				result = result * (setSize - k + i) / i;
			}
			return (int)result;
		}

		/// <summary>Calculates the total number of combinations made from the supplied superset.</summary>
		/// <param name="setSize">The size of the superset.</param>
		/// <returns>The total number of combinations.</returns>
		/// <exception cref="ArgumentOutOfRangeException"><paramref name="setSize"/>is negative.</exception>
		/// <remarks>
		/// <para>Valid for any set size greater than or equal to zero, as it returns zero - i.e. the only valid subset
		/// chosen from the empty set is the empty subset, thus there are no combinations!</para>
		/// <para>Also used to determine the number of independent, non-duplicate arguments that can be determined from a
		/// fixed set of arguments in a polynomial function. <c>2<sup><paramref name="setSize"/></sup> - 1</c></para>
		/// </remarks>
		public static int TotalNumberOfCombinations(int setSize)
		{
			if (setSize < 0)
			{
				throw new ArgumentOutOfRangeException(
					"setSize",
					setSize,
					"setSize must be a natural (i.e. non-negative) number.");
			}

			// The loop starts at i = 1, so the empty subset is not counted. The sum is 2^setSize -
			// 1: for setSize 3 it is 3 + 3 + 1 = 7, and setSize 0 gives 0.
			int result = 0;
			for (int i = 1; i <= setSize; i++)
			{
				result += NumberOfCombinations(setSize, i);
			}
			return result;
		}
	}
}
