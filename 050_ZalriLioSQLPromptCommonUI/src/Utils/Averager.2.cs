/*
 * Accumulates a power mean of absolute values: Add sums |v|^p and Average returns
 * (sum/count)^(1/p). When the power is positive infinity, the running maximum is kept instead, and
 * Average returns that maximum.
 */
using System;

namespace ZalriLio.SQLPrompt.CommonUI.Utils
{
    public class Averager
    {
        private readonly double _power;
        /// <summary>
        /// Holds the sum of |v|^power, or the largest |v| seen when the power is infinite.
        /// </summary>
        private double _total;
        public double Power => _power;

        public int Count { get; private set; }

        public double Total => _total;

        /// <summary>
        /// For example, with power 2, Add(3) then Add(-4) gives total 25 and count 2, so Average is
        /// sqrt(12.5) ≈ 3.54. With no values the result is 0.
        /// </summary>
        public double Average
        {
            get
            {
                if (Count == 0)
                {
                    return 0.0;
                }
                if (double.IsPositiveInfinity(_power))
                {
                    return _total;
                }
                return Math.Pow(_total / (double)Count, 1.0 / _power);
            }
        }

        public void Add(double value)
        {
            // Taking the magnitude first keeps Math.Pow from returning NaN for negative inputs
            // raised to fractional powers.
            value = Math.Abs(value);
            if (double.IsPositiveInfinity(_power))
            {
                _total = Math.Max(_total, value);
            }
            else
            {
                _total += Math.Pow(value, _power);
            }
            Count++;
        }

        public Averager(double power)
        {
            if (power <= 0.0)
            {
                throw new ArgumentOutOfRangeException("power");
            }
            _power = power;
        }

        public static Averager[] MakeArray(double power, int count)
        {
            if (power <= 0.0)
            {
                throw new ArgumentOutOfRangeException("power");
            }
            Averager[] array = new Averager[count];
            for (int i = 0; i < count; i++)
            {
                array[i] = new Averager(power);
            }
            return array;
        }
    }
}
