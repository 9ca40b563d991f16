/*
 * Emits an identifier wrapped in double quotes for generated SQL text.
 */
namespace ZalriLio.SQLBackup.Engine.Commands.TSQL.Intermediate
{
    internal class RawQuotedIdentifier : RawIdentifier
    {
        public RawQuotedIdentifier(Span span, string value) : base(span, value) {}

        public override void Generate(System.Text.StringBuilder sb)
        {
            sb.Append("\"");
            // Embedded quotes are doubled: a"b becomes "a""b".
            sb.Append(Value.Replace("\"", "\"\""));
            sb.Append("\"");
        }
    }
}
