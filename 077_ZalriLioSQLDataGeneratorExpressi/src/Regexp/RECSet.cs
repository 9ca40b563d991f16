/*
 * Leaf producing one-character strings drawn from a CSet, with factories for any character except
 * newline, digits, and word characters. Count, Index and random choice all go through the set's
 * count and indexer, so value i is the set's i-th character in ascending order.
 */
using System;
using System.Collections.Generic;

namespace ZalriLio.SQLDataGenerator.ExpressionGenerators.Regexp
{
    internal class RECSet : RELeaf
    {
        private readonly CSet m_Set;

        public RECSet(CSet set) { m_Set = set; }

        public CSet CSet { get { return m_Set; } }

        public override uint Count { get { return (uint)m_Set.Count; } }

        //
        // Convenience methods for static generation.
        //
        public static RENode Dot()
        {
            // Starts as the one-character set and is inverted to every char except '\n'.
            CSet all = new CSet("\n"); // Single-line mode default.
            all.Invert();
            return new RECSet(all);
        }
        public static RENode Digit()
        {
            CSet digits = new CSet();
            digits.AddInterval('0','9');
            return new RECSet(digits);
        }
        public static RENode WordChar()
        {
            CSet wordchars = new CSet();
            wordchars.AddInterval('0','9');
            wordchars.AddInterval('a','z');
            wordchars.AddInterval('A','Z');
            wordchars.Add('_');
            return new RECSet(wordchars);
        }

        #region RENode Members

        public override string ToString()
        {
            return "[" + m_Set + "]";
        }

        public override IEnumerator<string> GetValues()
        {
            foreach (char chr in m_Set) yield return chr.ToString();
        }

        public override string GetRandomValue(Random r)
        {
            int size = m_Set.Count;
            // RENode.GetRandomValues catches this to end its sequence.
            if (size==0) throw new NoValidValues();
            int pos = r.Next(size);
            return m_Set[pos].ToString();
        }
        public override int GetMaxLength(int extraRepeats)
        {
            return 1;
        }

        public override string Index(uint u)
        {
            return m_Set[(int)u].ToString();
        }
        public override string Index(Chooser c)
        {
            return m_Set[(int)c.Next(Count)].ToString();
        }
        public override object Clone()
        {
            // The clone holds the same CSet instance, so later changes to the set show in both.
            return new RECSet(m_Set);
        }
        #endregion
    }
}
