/*
 * Equality comparer driven by two caller-supplied delegates, which falls back to object identity
 * when they are missing.
 */
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;

namespace ZalriLio.Oracle.Utils
{
    public class PredicateComparer<T> : IEqualityComparer<T> where T: class
    {
        private Func<T, T, bool> AreEquals;
        private Func<T, int> GenerateHashCode;

        public PredicateComparer(Func<T, T, bool> AreEquals, Func<T, int> GenerateHashCode)
        {
            this.AreEquals = AreEquals;
            this.GenerateHashCode = GenerateHashCode;
        }

        public bool Equals(T x, T y)
        {
            // Both delegates must be set for AreEquals to be used; otherwise equality is reference
            // identity.
            return AreEquals != null && GenerateHashCode != null ? AreEquals(x, y) : ReferenceEquals(x, y);
        }

        public int GetHashCode(T obj)
        {
            // Hashing falls back to the identity hash, consistent with the reference fallback.
            return GenerateHashCode != null ? GenerateHashCode(obj) : RuntimeHelpers.GetHashCode(obj);
        }
    }
}
