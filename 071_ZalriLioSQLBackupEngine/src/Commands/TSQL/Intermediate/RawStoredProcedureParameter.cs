using System.Text;

namespace ZalriLio.SQLBackup.Engine.Commands.TSQL.Intermediate
{
    /// <summary>
    /// Represents the whole of a stored procedure parameter: arbitrary words and punctuation in a string literal.
    /// </summary>
    internal class RawStoredProcedureParameter : RawElement
    {
        private readonly RawStringLiteral m_Parameter;

        /// <summary>
        /// Creates a new instance.
        /// </summary>
        /// <param name="parameter">The string literal that is the entire parameter.</param>
        public RawStoredProcedureParameter(RawStringLiteral parameter)
        {
            m_Parameter = parameter;
        }

        /// <summary>
        /// The string literal that is the entire parameter.
        /// </summary>
        public RawStringLiteral Parameter
        {
            get { return m_Parameter;}
        }

        /// <inheritdoc/>
        public override void Generate(StringBuilder sb)
        {
            // Output is simply the quoted literal, so quote escaping and the N prefix come from
            // RawStringLiteral.
            Parameter.Generate(sb);
        }
    }
}
