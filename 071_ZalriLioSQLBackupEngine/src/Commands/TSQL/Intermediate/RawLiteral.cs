namespace ZalriLio.SQLBackup.Engine.Commands.TSQL.Intermediate
{
    /// <summary>
    /// A raw literal, e.g. 'hello'.
    /// </summary>
    internal abstract class RawLiteral : RawToken
    {
        /// <summary>
        /// Creates a new instance.
        /// </summary>
        /// <param name="span">Where it appears in the file.</param>
        protected RawLiteral(Span span)
            : base(span)
        {
        }

        /// <summary>
        /// The friendly name of the type of the literal.
        /// </summary>
        public abstract string FriendlyTypeName { get; }
    }
}
