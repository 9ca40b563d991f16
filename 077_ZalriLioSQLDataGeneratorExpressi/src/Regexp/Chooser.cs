using System;
using ZalriLio.SQLDataGenerator.Engine.Generators.Support;

namespace ZalriLio.SQLDataGenerator.ExpressionGenerators.Regexp
{
    /// <summary>
    /// Turns a choice index within m_Max possibilities into a series of smaller choices, one digit
    /// per call to Next.
    /// </summary>
    class Chooser
    {
        private readonly Random m_Random;
        private uint m_Choice;
        private uint m_Max;

        public Chooser(uint choice, uint max, Random random)
        {
            m_Choice = choice;
            m_Max = max;
            m_Random = random;
        }

        public bool TestZeroWithDecrement()
        {
            if (m_Max != 0)
                --m_Max;
            if (m_Choice == 0)
                return true;
            --m_Choice;
            return false;
        }

        public uint Next(uint n)
        {
            // Note: n === [1, 0) meaning 0 to UINT_MAX

            if (m_Max < 2)
            {//    OPTIMISATION for small values of m_Max as they arise in endgame
                return NextRandom(n);
            }
            else if (n > m_Max)
            {//    prefix for m++s is more common, give it more consideration
                // Example: n = 10, m_Max = 3 gives m = 1 and q = 3; choice 0 picks from 0 to 3,
                // choice 1 from 4 to 6 and choice 2 from 7 to 9.
                uint m = n % m_Max;
                uint q = n / m_Max;
                uint i;
                if (m_Choice < m)
                {// most significant bit pattern is branch-specific
                    i = m_Choice * (q + 1) + NextRandom(q + 1);
                }
                else
                {// ms-bits strictly 0 <= 0b000..00x < m
                    i = m + m_Choice * q + NextRandom(q);
                }
                m_Choice /= n;
                // Computes m_Max / n rounded up, in 64 bits so m_Max + n - 1 cannot overflow.
                m_Max = (uint)(((ulong)m_Max + n - 1) / n);
                return i;
            }
            else
            {//    CONSTRAINT: no 'ms-bit pattern' if n >= m_Max
                //              this simplifies next(n)
                uint i = m_Choice % n;
                if (m_Choice / n == m_Max / n)
                    i = Spread(i, m_Max % n, n);
                m_Choice /= n;
                m_Max = (uint)(((ulong)m_Max + n - 1) / n);
                return i;
            }
        }

        public bool IsExhausted()
        {
            return m_Max <= 1;
        }

        public Chooser UnChoose(uint i, uint count)
        {
            return new Chooser(i, count, m_Random);
        }

        private uint Spread(uint choice, uint max, uint n)
        {
            return RandomSequence.Spread(choice, max, n, m_Random);
        }

        private uint NextRandom(uint n)
        {
            // Shifts the range to start at int.MinValue so n up to 2^32 - 1 fits the int-based
            // Next; the result lies in 0 to n - 1.
            return (uint)((int)int.MinValue + m_Random.Next(int.MinValue, unchecked(int.MinValue + (int)n)));
        }
    }
}
