namespace ZalriLio.SQLDataGenerator.ExpressionGenerators.Regexp
{
    // RE which matches c | cc | ccc | cccc | ...
    internal class REPlus : RERepeatMany
    {
        /// <summary>
        /// Minimum of one repeat; the upper limit is governed by MaxExtraRepeats.
        /// </summary>
        public REPlus(RENode re) : base(re, 1) {}

        public override REUnary CloneUnary(RENode re) { return new REPlus(re); }
        public override string ToString() { return string.Format("({0})+", m_Re); }
    }
}
