using System;

namespace ZalriLio.SQLDataGenerator.Engine.Generators.Support
{
    /// <summary>
    /// Modular arithmetic on ints for RandomSequence: products are taken in 64 bits, so any
    /// modulus up to int.MaxValue is safe.
    /// </summary>
    public static class Primes
    {
        public static int MulMod(int a, int b, int m)
        {
            return (int) ((long) a*b%m);
        }

        /// <summary>
        /// b to the power e modulo m, by repeated squaring.
        /// </summary>
        public static int Pow(int b, int e, int m)
        {
            long result = 1%m;
            long square = b%m;
            while (e > 0)
            {
                if ((e & 1) != 0)
                    result = result*square%m;
                square = square*square%m;
                e >>= 1;
            }
            return (int) result;
        }

        /// <summary>
        /// Miller-Rabin test with 20 bases drawn from r: a prime always passes, a composite
        /// passes with a chance below 4^-20.
        /// </summary>
        public static bool IsPrime(int p, Random r)
        {
            if (p < 2)
                return false;
            if (p < 4)
                return true;
            if (p%2 == 0)
                return false;
            int d = p - 1;
            int s = 0;
            while (d%2 == 0)
            {
                d /= 2;
                s++;
            }
            for (int i = 0; i < 20; i++)
            {
                int x = Pow(r.Next(2, p - 1), d, p);
                if (x == 1 || x == p - 1)
                    continue;
                int j = 1;
                for (; j < s; j++)
                {
                    x = MulMod(x, x, p);
                    if (x == p - 1)
                        break;
                }
                if (j == s)
                    return false;
            }
            return true;
        }
    }
}
