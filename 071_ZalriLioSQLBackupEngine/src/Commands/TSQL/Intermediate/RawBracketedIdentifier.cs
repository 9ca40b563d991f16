/*
 * Emits an identifier wrapped in square brackets for generated T-SQL.
 */
namespace ZalriLio.SQLBackup.Engine.Commands.TSQL.Intermediate
{
    internal class RawBracketedIdentifier : RawIdentifier
    {
        public RawBracketedIdentifier(Span span, string value) : base(span, value) {}

        public override void Generate(System.Text.StringBuilder sb)
        {
            sb.Append("[");
            // Doubling each ] keeps it inside the name: a]b becomes [a]]b].
            sb.Append(Value.Replace("]", "]]"));
            sb.Append("]");
        }
    }
}
