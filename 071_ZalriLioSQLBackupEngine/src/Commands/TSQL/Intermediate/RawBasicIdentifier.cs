/*
 * Emits a plain identifier into generated SQL text.
 */
namespace ZalriLio.SQLBackup.Engine.Commands.TSQL.Intermediate
{
    internal class RawBasicIdentifier : RawIdentifier
    {
        public RawBasicIdentifier(Span span, string value) : base(span, value) {}

        public override void Generate(System.Text.StringBuilder sb)
        {
            // Appended verbatim, with no delimiters or escaping.
            sb.Append(Value);
        }
    }
}
