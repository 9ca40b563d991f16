using ZalriLio.SQLBackup.Engine.Commands.TSQL.Errors;

namespace ZalriLio.SQLBackup.Engine.Commands.TSQL.Intermediate
{
    /// <summary>
    /// A valid identifier, e.g. {@code BACKUP}.
    /// </summary>
    internal abstract class RawIdentifier : RawToken
    {
        protected RawIdentifier(Span span, string value)
            : base(span)
        {
            // Value keeps the text exactly as given to the constructor.
            m_Value = value;
        }

        private readonly string m_Value;

        /// <summary>
        /// The raw, <see cref="SmartUnescape"/>d identifier.
        /// </summary>
        public string Value
        {
            get { return m_Value; }
        }
    }
}
