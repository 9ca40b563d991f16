namespace ZalriLio.SQLDataGenerator.ExpressionGenerators.Regexp
{
    // RE which matches empty string | c | cc | ccc | cccc | ...
    internal class REStar : RERepeatMany
    {
        /// <summary>
        /// Minimum of zero repeats; the upper limit is governed by MaxExtraRepeats.
        /// </summary>
        public REStar(RENode re) : base(re, 0) {}

        public override REUnary CloneUnary(RENode re) { return new REStar(re); }
        public override string ToString() { return string.Format("({0})*", m_Re); }
    }
}
