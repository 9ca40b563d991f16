/*
 * Static numeric helpers: an integer power by repeated squaring, parity tests, and a sample
 * standard deviation computed from a count, a sum and a sum of squares.
 */
namespace GraphLayout
{
    using System;
    using GraphAlgorithms;
    using App.Maps;

    internal class PowerMath
    {
        private PowerMath()
        {
        }

        /// <summary>
        /// Exponents up to 5 are multiplied out directly. Larger even ones square the value and
        /// halve the exponent in the loop, and odd ones recurse with (exponent - 1) / 2 on the
        /// square. For example, Pow(2, 12) becomes 4^6, then 16^3 = 4096. Negative exponents throw
        /// ArgumentException.
        /// </summary>
        internal static double Pow(double value, int exponent)
        {
            while (true)
            {
                if (exponent < 0)
                    break;
                switch (exponent)
                {
                    case 0:
                        return 1;
                    case 1:
                        return value;
                    case 2:
                        return value * value;
                    case 3:
                        return value * value * value;
                    case 4:
                        return value * value * value * value;
                    case 5:
                        return value * value * value * value * value;
                    default:
                        if (!IsEven(exponent))
                            return value * Pow(value * value, (exponent - 1) >> 1);
                        value *= value;
                        exponent >>= 1;
                        continue;
                }
            }

            throw new ArgumentException("Negative exponents not allowed");
        }

        internal static bool IsOdd(long number)
        {
            return (number & 1L) == 1L;
        }

        internal static bool IsEven(long number)
        {
            return (number & 1L) == 0L;
        }

        /// <summary>
        /// Computes sqrt((n * sumSq - sum^2) / (n * (n - 1))). It returns 0 for fewer than two
        /// samples, all-zero sums, a negative spread, or a result below 0.001. For example, samples
        /// 1, 2, 3 give n 3, sum 6 and squares 14, so the spread is 6 and 6 / 6 yields 1.
        /// </summary>
        internal static double StandardDeviation(int count, double sum, double sumOfSquares)
        {
            if (count == 0) return 0;
            if (count == 1) return 0;
            if (sum == 0 && sumOfSquares == 0) return 0;
            var spread = count * sumOfSquares - sum * sum;
            if (spread < 0) return 0;
            var deviation = Math.Sqrt(spread / (count * (count - 1)));
            if (deviation < 0.001) return 0;
            if (double.IsNaN(deviation)) throw new ArgumentException("deviation is NaN");
            return deviation;
        }
    }
}
