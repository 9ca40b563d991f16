using System;
using System.Collections.Generic;

namespace ZalriLio.DalbeBex.Engine
{
    /// <summary>
    /// This class hashes by the sum of the bytes it contains to generate a hash code for use with 
    /// collections like Dictionary.
    /// </summary>
    class ByteArrayComparer : IEqualityComparer<byte[]>
    {
        public bool Equals(byte[] left, byte[] right)
        {
            // Two nulls are equal; one null and one array are not.
            if (left == null || right == null)
            {
                return left == right;
            }
            if (left.Length != right.Length)
            {
                return false;
            }
            for (int i = 0; i < left.Length; i++)
            {
                if (left[i] != right[i])
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Hash is the sum of the bytes, so arrays with equal contents hash alike. Reordered bytes
        /// also collide, e.g. {1,2} and {2,1} both give 3.
        /// </summary>
        public int GetHashCode(byte[] key)
        {
            if (key == null)
                throw new ArgumentNullException("key");
            int sum = 0;
            foreach (byte cur in key)
            {
                sum += cur;
            }
            return sum;
        }
    }
}
