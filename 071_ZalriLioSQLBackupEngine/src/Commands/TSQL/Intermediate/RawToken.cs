using System;

namespace ZalriLio.SQLBackup.Engine.Commands.TSQL.Intermediate
{
    /// <summary>
    /// The base class for the raw version of the tokens present in the file.
    /// </summary>
    internal abstract class RawToken : RawElement
    {
        private readonly Span m_Span;

        protected RawToken(Span span)
        {
            // The span is stored as given and may be null or the shared invalid span.
            m_Span = span;
        }

        /// <summary>
        /// The size and location of the token in the file.
        /// </summary>
        public Span Span
        {
            get { return m_Span; }
        }
    }
}
