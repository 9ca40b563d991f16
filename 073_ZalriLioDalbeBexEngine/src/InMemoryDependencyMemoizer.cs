/*
 * Keeps dependency results in memory, keyed by SQL text and two flags, so that an identical later
 * request can reuse an earlier result. Both Memoize and TryGetMemoized go through DeepClone, so
 * the stack the caller holds and the stack in the cache are never the same object. Every read,
 * write and clear of the dictionary happens under one lock. Args hashes the SQL with SHA-1 and
 * matches entries on that digest, the string hash code and both flags.
 */
using System;
using System.Collections.Generic;
using System.Security.Cryptography;
using System.Text;

namespace ZalriLio.DalbeBex.Engine
{
    /// <summary>
    /// An implementation of <see cref="IMemoizeDependencies"/> that memoizes results in memory.
    /// </summary>
    public class InMemoryDependencyMemoizer : IMemoizeDependencies
    {
        /// <summary>
        /// Dictionary is not safe for concurrent reads and writes, so every access to
        /// m_MemoizedTemplateStacks takes this lock.
        /// </summary>
        private readonly object m_Lock = new object();

        private readonly Dictionary<Args, Stack<string[]>> m_MemoizedTemplateStacks = new Dictionary<Args, Stack<string[]>>();

        /// <summary>
        /// Creates a new <see cref="InMemoryDependencyMemoizer"/>.
        /// </summary>
        public InMemoryDependencyMemoizer() { }

        /// <inheritdoc />
        public bool TryGetMemoized(string sql, bool quotedIdentifiers, bool throwExceptions, out Stack<string[]> memoizedValue)
        {
            // The key is built before taking the lock, so the SHA-1 work does not hold up other
            // threads.
            var args = new Args(sql, quotedIdentifiers, throwExceptions);

            Stack<string[]> result;

            lock (m_Lock)
            {
                if (m_MemoizedTemplateStacks.TryGetValue(args, out result))
                {
                    // The caller gets a copy, so popping or editing the returned stack leaves the
                    // cached entry unchanged.
                    memoizedValue = DeepClone(result);
                    return true;
                }
            }

            memoizedValue = null;
            return false;
        }

        /// <inheritdoc />
        public void Memoize(string sql, bool quotedIdentifiers, bool throwExceptions, Stack<string[]> result)
        {
            var args = new Args(sql, quotedIdentifiers, throwExceptions);
            // Cloning outside the lock keeps the lock short. A null result is stored as null, and
            // a later lookup then returns true with a null stack.
            var resultClone = DeepClone(result);

            lock (m_Lock)
            {
                // The indexer replaces any earlier entry for an equal key instead of throwing.
                m_MemoizedTemplateStacks[args] = resultClone;
            }
        }

        /// <summary>
        /// Makes a deep clone of the stack, and all it's elements (which are all string arrays).
        /// </summary>
        /// <param name="stack">The stack to clone.</param>
        /// <returns>A clone of <paramref name="stack"/>.</returns>
        private static Stack<string[]> DeepClone(Stack<string[]> stack)
        {
            if (stack == null)
            {
                return null;
            }

            // Get the contents of the stack, and reverse the array (since an array representation of a stack is the
            // opposite of the Stack<T> type
            var array = stack.ToArray();
            // ToArray lists the top item first, while the Stack constructor pushes items in order.
            // For pushes A, B, C, ToArray gives [C, B, A], reversing gives [A, B, C], and the
            // rebuilt stack has C on top again. Without the reversal the order would be inverted.
            Array.Reverse(array);

            // Make sure all the items are also a deep copy
            array = Array.ConvertAll(array, ShallowClone);

            return new Stack<string[]>(array);
        }

        /// <summary>
        /// Makes a shallow clone of the string array
        /// </summary>
        /// <param name="array"></param>
        /// <returns></returns>
        private static string[] ShallowClone(string[] array)
        {
            if (array == null)
            {
                return null;
            }

            var newArray = new string[array.Length];
            // Only the array is copied. The strings inside are shared, which is harmless because
            // strings are immutable.
            Array.Copy(array, newArray, array.Length);
            return newArray;
        }

        /// <inheritdoc />
        public void Clear()
        {
            lock (m_Lock)
            {
                m_MemoizedTemplateStacks.Clear();
            }
        }

        private class Args : IEquatable<Args>
        {
            private readonly int m_SqlHash;
            private readonly byte[] m_SqlShaHash;
            private readonly bool m_QuotedIdentifiers;
            private readonly bool m_ThrowExceptions;

            public Args(string sql, bool quotedIdentifiers, bool throwExceptions)
            {
                byte[] sqlShaHash;
                using (var sha1Provider = new SHA1CryptoServiceProvider())
                {
                    // Encoding.UTF8.GetBytes throws on a null string, so sql must not be null.
                    sqlShaHash = sha1Provider.ComputeHash(Encoding.UTF8.GetBytes(sql));
                }

                m_SqlHash = sql.GetHashCode();
                m_SqlShaHash = sqlShaHash;
                m_QuotedIdentifiers = quotedIdentifiers;
                m_ThrowExceptions = throwExceptions;
            }

            #region Equality

            public bool Equals(Args obj)
            {
                if (obj == null)
                {
                    return false;
                }

                if (ReferenceEquals(this, obj))
                {
                    return true;
                }

                IEqualityComparer<byte[]> byteArrayComparer = new ByteArrayComparer();
                // Two keys are equal only when the digest, both flags and the string hash code all
                // match.
                return byteArrayComparer.Equals(obj.m_SqlShaHash, m_SqlShaHash)
                       && obj.m_QuotedIdentifiers.Equals(m_QuotedIdentifiers)
                       && obj.m_ThrowExceptions.Equals(m_ThrowExceptions)
                       && obj.m_SqlHash == m_SqlHash;
            }

            #region standard Equals code

            public override bool Equals(object obj)
            {
                if (ReferenceEquals(null, obj))
                {
                    return false;
                }

                if (ReferenceEquals(this, obj))
                {
                    return true;
                }

                // The exact type is compared, so a subclass of Args never counts as equal.
                if (obj.GetType() != typeof(Args))
                {
                    return false;
                }

                return Equals((Args)obj);
            }

            public override int GetHashCode()
            {
                int result = m_SqlHash;
                // This follows the usual multiply-and-XOR pattern. For example, with m_SqlHash 1,
                // true (hash 1) and false (hash 0): 1*397 XOR 1 = 396, then 396*397 XOR 0 =
                // 157212.
                result = (result * 397) ^ m_QuotedIdentifiers.GetHashCode();
                result = (result * 397) ^ m_ThrowExceptions.GetHashCode();
                return result;
            }

            #endregion

            #endregion
        }
    }
}
