using System;
using System.Collections.Generic;
using System.Text;
using ZalriLio.SQLDataGenerator.Engine.Generators.Support;

namespace ZalriLio.SQLDataGenerator.ExpressionGenerators.Regexp
{
    // RE for a literal string which will always be generated exactly.
    // (The use of general REs for this would often fail as they may
    // seem to require exponential memory to represent all their
    // possible values; whereas here we can just return one single value.)
    internal class RELiteral : RELeaf
    {
        private readonly string m_Literal;

        public RELiteral(string literal) { m_Literal = literal; }
        public RELiteral(char c) { m_Literal = c.ToString(); }
        public RELiteral(StringBuilder sb) { m_Literal = sb.ToString(); }

        public override uint Count { get { return 1; } }

        public override object Clone()
        {
            return new RELiteral(m_Literal);
        }

        public override string ToString()
        {
            return m_Literal;
        }
        public override IEnumerator<string> GetValues()
        {
            yield return m_Literal;
        }
        public override string GetRandomValue(Random r)
        {
            return m_Literal;
        }
	    public override int GetMaxLength(int extraRepeats)
        {
            // The literal length is the exact maximum, whatever the repeat limit.
            return m_Literal.Length;
        }
        public override string Index(uint u)
        {
            // Only index 0 is valid, since a literal has exactly one value.
            if (u == 0) return m_Literal;
            throw new ArgumentOutOfRangeException();
        }
        public override string Index(Chooser c)
        {
            return m_Literal;
        }
    }
}
