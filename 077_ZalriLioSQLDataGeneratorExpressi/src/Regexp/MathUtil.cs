/*
 * Saturating uint arithmetic: AddClamp detects wraparound when the sum falls below a, MulClamp
 * multiplies in 64 bits and caps at uint.MaxValue, and PowClamp squares and multiplies, stopping
 * early once the result saturates.
 */
using System;

namespace ZalriLio.SQLDataGenerator.ExpressionGenerators.Regexp
{
    internal class MathUtil
    {
        internal static uint AddClamp (uint a, uint b) {
            if (a + b >= a) return a + b;
            return uint.MaxValue;
        }

        internal static uint MulClamp (uint a, uint b) {
            return (uint)Math.Min((ulong)a * (ulong)b, uint.MaxValue);
        }

        internal static uint PowClamp (uint a, uint b) {
            uint result = 1;
            while (b > 0) {
                if ((b & 1) == 1) result = MulClamp(result, a);
                if (result == uint.MaxValue) return result;
                b >>= 1;
                a = MulClamp(a, a);
            }
            return result;
        }
    }
}
