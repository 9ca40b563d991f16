using System;
using System.Collections;
using System.Collections.Generic;

namespace ZalriLio.SQLDataGenerator.Engine.Generators.Support
{
    /// <summary>
    /// This generates sequences of distinct integers chosen between 0 and n-1 inclusive.
    /// The sequence is defined by the bounding integer n and a seed.
    /// The sequences is quite "random" in appearance, but there are no repeats, so
    /// it is ideal for generating unique primary keys.
    /// Works efficiently for large ns.
    /// Based on a method by Lehmer.
    /// See http://www.jstatsoft.org/v03/i06 for details.
    /// </summary>
    public class RandomSequence : IEnumerable<int>
    {
        private static readonly int[] s_Primes = new[]
                                                    {
                                                        5, 11, 59, 83, 179, 347, 563, 1187, 2099, 4139, 8699, 16547, 32843, 65579, 131267, 262643, 524387,
                                                        1049339, 2097779, 4195259, 8389163, 16777907, 33554579, 67110419, 134217827, 268436867, 536872283,
                                                        1073743739, 2147483579
                                                    };

        private readonly int b; // 2^(2c+1)
        private readonly int m_Add;
        private readonly int m_Start; // 1 <= m_Start <= p-1

        private readonly int n;
        private readonly int prime;

        private RandomSequence(int n, int seed)
        {
            if (n < 0)
                throw new ArgumentException();

            // n is capped one below the largest listed prime, so a larger n yields no more than that
            // many values.
            n = Math.Min(n, s_Primes[s_Primes.Length - 1] - 1);

            // The offset keeps seed 0 from giving the trivial parameters; adding int.MinValue to a
            // negative sum clears the sign bit, so the seed stays non-negative.
            seed += 123456789;
            if (seed < 0)
                seed += int.MinValue;

            this.n = n;
            // Choose a prime that is slightly larger than n (handles some residual range bias)...
            int primeIndex = Array.BinarySearch(s_Primes, n+1);
            if (primeIndex < 0)
                primeIndex = ~primeIndex;
            prime = s_Primes[primeIndex];
            int c;
            // The seed is split into three mixed-radix digits: c in [0, (p-3)/2), the offset m_Add
            // in [0, n) and the start in [0, p-1).
            seed = DivMod(seed, (prime - 3)/2, out c);
            seed = DivMod(seed, n == 0 ? 1 : n, out m_Add);
            seed = DivMod(seed, prime - 1, out m_Start);
            ++m_Start; // m_Start is in [1, p-1]
            // Skipping the middle value of c moves every c at or above (p-3)/4 up by one.
            if (c >= (prime - 3)/4)
                c++;
            // The multiplier is 2 raised to an odd power, modulo the prime.
            b = Primes.Pow(2, 2*c + 1, prime);
        }

        #region IEnumerable<int> Members

        IEnumerator<int> IEnumerable<int>.GetEnumerator()
        {
            // The walk multiplies by b modulo the prime until k returns to m_Start, which is where
            // a cycle closes. Values of k above n are skipped, and each kept k is shifted by m_Add
            // and reduced modulo n.
            int k = m_Start;
            do
            {
                k = Primes.MulMod(k, b, prime);
                if (k <= n)
                    yield return (k + m_Add)%n;
            } while (k != m_Start);
        }

        #endregion

        #region IEnumerable Members

        public IEnumerator GetEnumerator()
        {
            return ((IEnumerable<int>) this).GetEnumerator();
        }

        #endregion

        /// <summary>
        /// Yields distinct values in [0, n) for a given n and seed; the same n and seed always give
        /// the same sequence.
        /// </summary>
        public static IEnumerable<int> UniqueValues(int n, int seed)
        {
            return new RandomSequence(n, seed);
        }

        /// <summary>
        /// The sequence is endless and may repeat values. For n of 0 or less it is empty.
        /// </summary>
        public static IEnumerable<int> RandomValues(int n, int seed)
        {
            if (n > 0)
            {
                var r = new Random(seed);
                for (;;)
                {
                    yield return r.Next(n);
                }
            }
            // ReSharper disable IterationVariableIsNeverModified
            yield break;
            // ReSharper restore IterationVariableIsNeverModified
        }

        /// <summary>
        /// <para>Find an index within a possibly very large set by dividing the range.</para>
        /// <para>Range is distributed among the choices reasonable efficiently.</para>
        /// </summary>
        /// <param name="choice">One of 0 to max-1, chosen randomly.</param>
        /// <param name="max">Number of choices</param>
        /// <param name="n">Size of the range</param>
        /// <param name="r">Random number generator</param>
        public static uint Spread(uint choice, uint max, uint n, System.Random r)
        {
            // The first n % max choices get sub-ranges one longer than the rest. For example, n =
            // 10 and max = 3 give sub-ranges [0,4), [4,7) and [7,10).
            uint choiceLimit = n % max;
            uint subSize = n / max;
            return (choice >= choiceLimit)
                       ? (choiceLimit) + (choice)*(subSize) + NextRandom(r, subSize) // Near the "end"
                       : (choice + 0)*(subSize + 1) + NextRandom(r, subSize + 1); // Near the "beginning"
        }

        /// <summary>
        /// <para>Find an index within a possibly very large set by dividing the range.</para>
        /// <para>Range is distributed among the choices reasonable efficiently.</para>
        /// </summary>
        /// <param name="choice">One of 0 to max-1, chosen randomly.</param>
        /// <param name="max">Number of choices</param>
        /// <param name="n">Size of the range</param>
        /// <param name="r">Random number generator</param>
        public static ulong SpreadLong(uint choice, uint max, ulong n, System.Random r)
        {
            ulong choiceLimit = n % max;
            ulong subSize = n / max;
            return (choice >= choiceLimit)
                       ? (choiceLimit) + (choice)*(subSize) + NextRandomLong(r, subSize) // Near the "end"
                       : (choice + 0)*(subSize + 1) + NextRandomLong(r, subSize + 1); // Near the "beginning"
        }

        /// <summary>
        /// Returns a value in [0, n); a draw equal to n, which rounding can produce for a large n,
        /// is thrown away and redrawn.
        /// </summary>
        public static ulong NextRandomLong(System.Random r, ulong n)
        {
            ulong result;
            do
            {
                double d = r.NextDouble();
                result = (ulong) (n*d);
            } while (result == n);
              // This while loop should not be necessary in an ideal world. There is a subtle bias if you are using
              // a double overflow cast scenario on values near Int32.MaxValue, which results in an out of area wrap
              // causing the randomness of your results to be distributed oddly. See MSDN documentation for Next.

            return result;
        }

        // Returns a uniformly-distributed int in [0,n). n can be greater than int.MaxValue
        public static uint NextRandom(System.Random r, uint n)
        {
            // Shifts the range to start at int.MinValue so that an upper bound above int.MaxValue
            // still fits the int overload of Next. The result is then shifted back to [0, n).
            return (uint)((int)int.MinValue + (int)r.Next(int.MinValue, (int)(unchecked((ulong)int.MinValue) + n)));
        }

        /// <summary>
        /// Yields, for each power of two, the first prime above it that passes IsGoodPrime, then
        /// the largest such prime not above int.MaxValue. The fixed seed makes the list repeatable.
        /// </summary>
        internal static IEnumerable<int> PrimesOfPromise()
        {
            var r = new System.Random(2);
            for (int p = 2; p > 0; p *= 2)
            {
                int n = p + 1;
                while (!IsGoodPrime(n, r))
                    n += 2;
                yield return n;
            }
            int last = int.MaxValue;
            while (!IsGoodPrime(last, r))
                last--;
            yield return last;
        }

        /// <summary>
        /// Requires both p and (p-1)/2 to be prime and 2 to be a non-residue modulo p.
        /// </summary>
        internal static bool IsGoodPrime(int p, System.Random r)
        {
            return Primes.IsPrime(p, r) && Primes.IsPrime((p - 1)/2, r)
                   && (Primes.Pow(2, (p - 1)/2, p) != 1);
        }

        internal static void ListPrimesOfPromise()
        {
            foreach (int p in PrimesOfPromise())
                System.Console.Out.WriteLine("p = {0}", p);
        }

        /// <summary>
        /// Floored division, so the remainder is always in [0, q) even for a negative p. For
        /// example, -7 and 3 give -3 with remainder 2.
        /// </summary>
        private static int DivMod(int p, int q, out int mod)
        {
            int pq = Math.DivRem(p, q, out mod);
            if (mod < 0)
            {
                mod += q;
                pq--;
            }
            return pq;
        }
    }
}
