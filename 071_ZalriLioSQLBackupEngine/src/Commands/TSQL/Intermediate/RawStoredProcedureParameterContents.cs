using System.Text;

namespace ZalriLio.SQLBackup.Engine.Commands.TSQL.Intermediate
{
    /// <summary>
    /// Represents the contents of a stored procedure parameter: a dash, followed by a
    /// quoted identifier.
    /// </summary>
    internal class RawStoredProcedureParameterContents : RawElement
    {
        private class Keywords
        {
            public static readonly string DASH = "-";
            public static readonly string SQL = "SQL";
        }

        private readonly RawQuotedIdentifier m_Argument;

        /// <summary>
        /// Creates a new instance.
        /// </summary>
        /// <param name="argument">The quoted identifier that is the argument, without a leading dash.</param>
        public RawStoredProcedureParameterContents(RawQuotedIdentifier argument)
        {
            m_Argument = argument;
        }

        /// <summary>
        /// The quoted identifier that is the argument, without a leading dash.
        /// </summary>
        public RawQuotedIdentifier Argument
        {
            get { return m_Argument; }
        }

        /// <inheritdoc/>
        public override void Generate(StringBuilder sb)
        {
            // The output is "-SQL " followed by the generated argument. The dash is emitted here,
            // which is why Argument must not carry one.
            sb.Append(Keywords.DASH);
            sb.Append(Keywords.SQL);
            sb.Append(" ");
            // Argument is dereferenced without a null check, so generating throws
            // NullReferenceException if it was built with null.
            Argument.Generate(sb);
        }
    }
}
