/*
 * Draws a random unsigned value below u from System.Random, which only accepts int bounds.
 */
using System;

namespace ZalriLio.SQLDataGenerator.ExpressionGenerators
{
    class RandomNumber
    {
        private static UInt32 NextUint(Random r, UInt32 u)
        {
            if (u > 65535)
            {
                // Above 16 bits, the high and low halves are drawn separately and then combined.
                UInt32 hi = (UInt32)(r.Next((int)(u >> 1)) >> 15);
                UInt32 lo = (UInt32)r.Next((int)(hi == u >> 16 ? u&65535 : 65535));
                return hi << 16 | lo;
            }
            return (UInt32)r.Next((int)u);
        }
    }
}
