/*
 * Leaf with exactly one value, the empty string, at index 0 and with length 0; the shared instance
 * backs RENode.Empty.
 */
using System;
using System.Collections.Generic;

namespace ZalriLio.SQLDataGenerator.ExpressionGenerators.Regexp
{
    // RE which matches only the empty string
    internal class REEmpty : RELeaf
    {
        public static readonly REEmpty instance = new REEmpty();

        public override uint Count { get { return 1; } }

        public override object Clone()
        {
            return new REEmpty();
        }

        public override string ToString()
        {
            return "";
        }
        public override IEnumerator<string> GetValues()
        {
            yield return "";
        }
        public override string GetRandomValue(Random r)
        {
            return "";
        }
        public override int GetMaxLength(int extraRepeats)
        {
            return 0;
        }
        public override string Index(uint u)
        {
            // Only index 0 exists, since Count is 1.
            if (u != 0) throw new ArgumentOutOfRangeException();
            return "";
        }
        public override string Index(Chooser c)
        {
            return "";
        }
    }
}
