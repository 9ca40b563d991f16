using System;

namespace ZalriLio.SQLPrompt.CommonUI.Utils
{
	/// <summary>
	/// Helps working out kind-of average of numbers in different ways.
	/// </summary>
	public class Averager
	{
		private readonly double _power;
		private int _count;
		private double _total;

		/// <summary>
		/// Power p gives the p-th power mean of absolute values, and positive infinity makes it the
		/// maximum. Example: p=2 over 3 and 4 gives sqrt(12.5), about 3.54.
		/// </summary>
		private Averager(double power)
		{
			if (power <= 0.0)
				throw new ArgumentOutOfRangeException(nameof(power));

			_power = power;
		}

		/// <summary>
		/// Return an array of averagers with same power.
		/// </summary>
		public static Averager[] MakeArray(double power, int count)
		{
			if (power <= 0.0)
				throw new ArgumentOutOfRangeException(nameof(power));

			var result = new Averager[count];

			for (var i = 0; i < count; i++)
				result[i] = new Averager(power);

			return result;
		}

		/// <summary>
		/// Return the average of all values so far.
		/// </summary>
		public double Average
		{
			get
			{
				// Reads as zero until a value has been added.
				if (_count == 0)
					return 0;

				if (double.IsPositiveInfinity(_power))
					return _total;

				return Math.Pow(_total / _count, 1.0 / _power);
			}
		}

		/// <summary>
		/// Add a new value.
		/// </summary>
		public void Add(double value)
		{
			value = Math.Abs(value);

			// Infinite power keeps only the running maximum instead of summing powers.
			if (double.IsPositiveInfinity(_power))
				_total = Math.Max(_total, value);
			else
				_total += Math.Pow(value, _power);

			_count++;
		}
	}
}
