namespace ZalriLio.SQLBackup.Engine.Commands.TSQL.Intermediate
{
    /// <summary>
    /// Represents one, or a keyword and an optional modifier, possessing an an optional value.
    /// </summary>
    internal abstract class RawOption : RawElement
    {
        private readonly RawIdentifier m_Keyword;
        private readonly RawOption m_Modifier;

        /// <summary>
        /// Creates a new instance.
        /// </summary>
        /// <param name="keyword">The main keyword, e.g. MAXTRANSFERSIZE.</param>
        protected RawOption(RawIdentifier keyword)
        {
            m_Keyword = keyword;
            m_Modifier = null;
        }

        /// <summary>
        /// Creates a new instance.
        /// </summary>
        /// <param name="keyword">The main keyword, e.g. RECOVERY.</param>
        /// <param name="modifier">The sub-option, e.g. STANDBY.</param>
        protected RawOption(RawIdentifier keyword, RawOption modifier)
        {
            m_Keyword = keyword;
            m_Modifier = modifier;
        }

        /// <summary>
        /// The main keyword, e.g. NORECOVERY.
        /// </summary>
        public RawIdentifier Keyword
        {
            get { return m_Keyword; }
        }

        /// <summary>
        /// The sub-option, e.g. STANDBY.
        /// </summary>
        public RawOption Modifier
        {
            get { return m_Modifier; }
        }

        /// <summary>
        /// The source location of the option, not counting any modifier.
        /// </summary>
        public abstract Span UnmodifiedSpan { get; }


        /// <summary>
        /// The source location of the option.
        /// </summary>
        public Span Span
        {
            get
            {
                // Without a modifier, the span is the option's own span. With one, it runs from
                // the keyword's start to the modifier's end.
                if (Modifier == null) {
                    return UnmodifiedSpan;
                }
                // The Span constructor throws if the modifier ends before the keyword, so the
                // modifier must come after the keyword in source.
                return new Span(Keyword.Span, Modifier.Span);
            }
        }
    }
}
