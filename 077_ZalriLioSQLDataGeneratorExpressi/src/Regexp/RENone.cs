/*
 * Wraps a child and keeps its count and positions, but turns each child value into the empty
 * string, while a null child value stays null. Its maximum length is 0 whatever the child.
 */
using System;
using System.Collections.Generic;

namespace ZalriLio.SQLDataGenerator.ExpressionGenerators.Regexp
{
    // RE which generates an empty string for each value of its child
    internal class RENone : REUnary
    {
        public RENone(RENode re) { m_Re = re; }

        public override uint Count
        {
            get { return m_Re.Count; }
        }

        public override REUnary CloneUnary(RENode child)
        {
            return new RENone(child);
        }

        public override IEnumerator<string> GetValues()
        {
            IEnumerator<string> iter = m_Re.GetValues();
            while (iter.MoveNext())
            {
                if (iter.Current == null) yield return null;
                else yield return "";
            }
        }
        public override string GetRandomValue(Random r)
        {
            if (m_Re.GetRandomValue(r) == null) return null;
            return "";
        }
	    public override int GetMaxLength(int extraRepeats)
        {
            return 0;
        }
        public override string Index(uint u)
        {
            // The child is still evaluated, so its index checks and null results carry over.
            if (m_Re.Index(u) == null) return null;
            return "";
        }
        public override string Index(Chooser c)
        {
            if (m_Re.Index(c) == null) return null;
            return "";
        }
        protected override void ResetCounts() { }
    }
}
