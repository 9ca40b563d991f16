/*
 * Represents an inclusive character range such as a-z as a read-only collection of chars for the
 * regular expression code. Membership and Count come straight from the two bounds, enumeration
 * walks from First to Last, and ToString writes the range back in expression syntax. Every member
 * that would change the collection throws NotSupportedException.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using ZalriLio.SQLDataGenerator.Engine.Generators.Support;

namespace ZalriLio.SQLDataGenerator.ExpressionGenerators.Regexp
{
    class CInterval :
        ICollection<char>
    {
        public class FirstComparer : IComparer<CInterval>
        {
            public int Compare(CInterval x, CInterval y)
            {
                // Subtracting two chars cannot overflow an int, so the sign of the result gives
                // the order.
                return x.First-y.First;
            }
        }

        public class LastComparer : IComparer<CInterval>
        {
            public int Compare(CInterval x, CInterval y)
            {
                return x.Last - y.Last;
            }
        }

        public CInterval(char a, char b)
        {
            // Bounds are inclusive and must be ordered, so every interval holds at least one char.
            // ('c','a') throws.
            if (a > b)
            {
                throw new ArgumentException("!(a<=b) Empty interval disallowed");
            }
            this.First = a;
            this.Last = b;
        }

        public CInterval(char item)
            : this(item, item)
        {
        }

        public char First
        {
            get;
            private set;
        }

        public char Last
        {
            get;
            private set;
        }



        IEnumerator<char> IEnumerable<char>.GetEnumerator()
        {
            for (int i = First; i <= Last; ++i)
                yield return (char)i;
        }

        public IEnumerator GetEnumerator()
        {
            return ((IEnumerable<char>)this).GetEnumerator();
        }

        public override string ToString()
        {
            if (First == Last)
                return QuoteChar(First);
            else
                return String.Format("{0}-{1}", QuoteChar(First), QuoteChar(Last));
        }

        private static string QuoteChar(char c)
        {
            if (c == '.' || c == '\\' || c == '^')
                return "\\" + c;
            else if (' ' <= c && c <= '~')
                return "" + c;
            else
                return String.Format(c < 256 ? "\\x{0:X2}" : "\\u{0:X4}", (int)c);
        }

        public void Add(char item)
        {
            throw new NotSupportedException();
        }

        public void Clear()
        {
            throw new NotSupportedException();
        }

        public bool Contains(char item)
        {
            return First <= item && item <= Last;
        }

        public void CopyTo(char[] array, int arrayIndex)
        {
            throw new NotSupportedException();
        }

        public bool Remove(char item)
        {
            throw new NotSupportedException();
        }

        public int Count
        {
            // Inclusive size: 'a' to 'c' gives 3.
            get { return Last - First + 1; }
        }

        public bool IsReadOnly
        {
            get { return true; }
        }
    }
}
