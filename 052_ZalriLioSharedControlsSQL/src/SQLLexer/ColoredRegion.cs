
/*
 * Immutable record of one lexed token's kind and extent, counted in characters from the start of
 * the lexer's input, as produced by EnumerableColorLexer's region enumerator.
 */
namespace ZalriLio.Shared.Controls.SQL.SQLLexer
{
    /// <summary>
    /// ColoredRegion is a region (start/length) with a type
    /// </summary>
    public class ColoredRegion
    {
        private readonly WordType m_WordType;
        private readonly long m_Start;
        private readonly long m_Length;

        public long Start
        {
            get { return m_Start; }
        }

        public long Length
        {
            get { return m_Length; }
        }

        public WordType WordType
        {
            get { return m_WordType; }
        }

        /// <summary>
        /// Internal, so regions can only be built inside this assembly.
        /// </summary>
        internal ColoredRegion(WordType wordType, long start, long length)
        {
            m_WordType = wordType;
            m_Start = start;
            m_Length = length;
        }

        /// <summary>
        /// Formats a keyword covering characters 0 to 5 as "&lt;Keyword&gt;0+6".
        /// </summary>
        public override string ToString()
        {
            return "<" + m_WordType.ToString() + ">" + m_Start +
                   "+" + m_Length;
        }
    }
}
