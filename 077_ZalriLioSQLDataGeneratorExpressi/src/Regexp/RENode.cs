/*
 * Abstract base for a regular-expression tree that produces strings rather than matching them.
 * Each node reports its number of values, enumerates them, picks one at random, maps an index or a
 * Chooser to a value, and bounds its output length. AdjustMaxRepeats searches for the largest
 * extra-repeat limit that fits a length, then pushes it down through MaxExtraRepeats.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using ZalriLio.SQLDataGenerator.Engine.Generators.Support;

namespace ZalriLio.SQLDataGenerator.ExpressionGenerators.Regexp
{
    // Base class for parse tree nodes
    internal abstract class RENode : IEnumerable<string>, ICloneable
    {
        /// <summary>
        /// Children are updated before this node resets, so its counts are rebuilt from children
        /// already using the new limit.
        /// </summary>
        public virtual int MaxExtraRepeats { set {
                foreach (RENode child in GetChildren())
                    child.MaxExtraRepeats = value;
                ResetCounts();
        } }

        public abstract uint Count { get; }
        public abstract object Clone ();
        public abstract IEnumerator<string> GetValues();
        public abstract IEnumerable<RENode> GetChildren();

        public static RENode Empty { get { return New(); } }

        #region Convenience functions for creating RE's

        public static RENode New(string s)
        {
            return new RELiteral(s);
        }

        public static RENode operator |(RENode a, RENode b)
        {
            return new REAlt(a, b);
        }

        public static RENode operator |(RENode re, string s)
        {
            return new REAlt(re, New(s));
        }

        public static RENode operator +(RENode a, RENode b)
        {
            return new RESeq(a, b);
        }

        public static RENode operator +(RENode re, string s)
        {
            return new RESeq(re, New(s));
        }

        protected static string StringAdd(string a, string b)
        {
            if (a == null || b == null) return null;
            return a + b;
        }

        protected static string StringConcat(string[] strings)
        {
            foreach (string s in strings) if (s == null) return null;
            return string.Concat(strings);
        }

        private static RENode New() { return REEmpty.instance; }

        #endregion

        public IEnumerator<string> GetRandomValues(Random r)
        {
            // Random sequence of values, which ends when no valid value can be created.
            while (true)
            {
                string result;
                try
                {
                    result = GetRandomValue(r);
                }
                catch (NoValidValues)
                {
                    yield break;
                }
                yield return result;
            }
        }

        // Guarantee no repeats for up to 10^9 values.
        public IEnumerator<string> GetUniqueValues(int seed)
        {
            Random r = new Random(seed);
            // The cap keeps the count within int; each distinct link below it is turned into a
            // value through a Chooser with the seeded Random.
            uint covered = Math.Min(Count, 1000000000);
            foreach (int link in RandomSequence.UniqueValues((int)covered, seed))
                yield return Index(new Chooser((uint)link, covered, r));
        }

        public abstract string GetRandomValue(Random r);

        // An upper bound on the maximum length of any value returned.
        // extraRepeats means the maximum number of times any * or + repeat,
        // although its return value should be the actual number, not an
        // overestimate. Maximum value is int.MaxValue,
        public int GetMaxLength()
        {
            return GetMaxLength(int.MaxValue);
        }
        public abstract int GetMaxLength(int extraRepeats);

        public void AdjustMaxRepeats(int maxLength)
        {
            // Equal lengths at 0 and at int.MaxValue mean no repeat is unbounded, so the limit is
            // simply 0.
            int lo = GetMaxLength(0);
            int hi = GetMaxLength(int.MaxValue);
            if (lo != hi)
            {
                // binary search 0 <= extraRepeats <= 2^32
                int step = 1;
                while (GetMaxLength(step) < maxLength) step = step * 2;

                int a = 0;
                while (a < step)
                {
                    // Rounding up lets a = m make progress; the loop keeps the largest m whose
                    // length fits. With 3 characters per repeat and maxLength 10, step doubles to
                    // 4 and a settles on 3.
                    int m = (a + step + 1) >> 1;
                    if (GetMaxLength(m) <= maxLength)
                        a = m;
                    else
                        step = m - 1;
                }

                MaxExtraRepeats = a;
            }
            else
            {
                MaxExtraRepeats = 0;
            }
        }

        public string this[uint i] { get { return Index(i); } }
        public string this[int i] {
            get { 
                // Checked so that the cast to uint cannot turn a negative index into a huge one.
                if (i < 0) throw new ArgumentOutOfRangeException();
                return Index((uint)i); 
            }
        }

        public abstract string Index(uint u);
        public abstract string Index (Chooser c);

        protected abstract void ResetCounts();

        #region IEnumerable<string> Members

        IEnumerator<string> IEnumerable<string>.GetEnumerator()
        {
            return GetValues();
        }

        #endregion

        #region IEnumerable Members

        public IEnumerator GetEnumerator()
        {
            return ((IEnumerable<string>)this).GetEnumerator();
        }

        #endregion

        /// <summary>
        /// Thrown when a node can produce no value at all.
        /// </summary>
        public class NoValidValues : Exception
        {
            public NoValidValues() : base() { }
        }
    }
}
