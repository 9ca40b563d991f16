namespace ZalriLio.SQLDataGenerator.ExpressionGenerators.Regexp
{
    // RE which matches empty string or c
    internal class REQuery : RERepeatSome
    {
        /// <summary>
        /// Repeats the child zero or one time.
        /// </summary>
        public REQuery(RENode re) : base(re, 0, 1) {}

        public override REUnary CloneUnary(RENode re) { return new REQuery(re); }
        public override string ToString() { return string.Format("({0})?", m_Re); }
    }
}
