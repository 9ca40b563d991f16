using System.Text;

namespace ZalriLio.SQLBackup.Engine.Commands.TSQL.Intermediate
{
    /// <summary>
    /// A string literal, e.g. 'hello'.
    /// </summary>
    internal class RawStringLiteral : RawLiteral
    {
        private readonly string m_Value;
        private readonly bool m_IsASCIIOnly;

        /// <summary>
        /// Creates a new instance.
        /// </summary>
        /// <param name="span">Where it is in the file.</param>
        /// <param name="value">The contents of the string nominally unquoted, and with quotes unescaped.</param>
        public RawStringLiteral(Span span, string value)
            : base(span)
        {
            m_Value = value;
            // The literal counts as ASCII only if every character is 127 or below. A single
            // character above 127 clears the flag. An empty string stays ASCII.
            m_IsASCIIOnly = true;
            // The value must not be null, because enumerating it here throws.
            foreach (var chr in value) {
                if (chr > 127) {
                    m_IsASCIIOnly = false;
                }
            }
        }

        /// <summary>
        /// The contents of the string nominally unquoted, and with quotes unescaped.
        /// </summary>
        public string Value
        {
            get { return m_Value; }
        }

        /// <summary>
        /// Whether the string literal is ASCII-only.
        /// </summary>
        public bool IsASCIIOnly
        {
            get { return m_IsASCIIOnly; }
        }

        /// <summary>
        /// The type of this literal.
        /// </summary>
        public static string StaticFriendlyTypeName
        {
            get { return "string"; }
        }

        /// <inheritdoc/>
        public override string FriendlyTypeName
        {
            get { return StaticFriendlyTypeName; }
        }

        /// <inheritdoc/>
        public override void Generate(StringBuilder sb)
        {
            if (!IsASCIIOnly) {
                // Non-ASCII text gets the N prefix, which marks a Unicode literal in T-SQL.
                sb.Append("N");
            }
            sb.Append("'");
            // Embedded quotes are doubled. For example, the value it's is written as 'it''s'.
            sb.Append(Value.Replace("'", "''"));
            sb.Append("'");
        }
    }
}
