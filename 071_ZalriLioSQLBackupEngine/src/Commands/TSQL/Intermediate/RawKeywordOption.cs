/*
 * Holds a keyword with an optional nested option as its modifier, and writes both as SQL text.
 */
namespace ZalriLio.SQLBackup.Engine.Commands.TSQL.Intermediate
{
    internal class RawKeywordOption : RawOption
    {
        public RawKeywordOption(RawIdentifier keyword) : base(keyword) {}
        public RawKeywordOption(RawIdentifier keyword, RawOption modifier) : base(keyword, modifier) {}

        public override Span UnmodifiedSpan
        {
            // Only the keyword's span, leaving out the modifier.
            get { return Keyword.Span; }
        }

        public override void Generate(System.Text.StringBuilder sb)
        {
            Keyword.Generate(sb);
            if (Modifier != null)
            {
                // A single space separates keyword and modifier.
                sb.Append(" ");
                Modifier.Generate(sb);
            }
        }
    }
}
