/*
 * Token type carrying Start, the absolute character offset set by Scanner.makeToken; ToString
 * appends it, for example " [char=42]".
 */
using antlr;

namespace ZalriLio.DalbeBex.ASTParser.Factory
{
    public class SqlToken : CommonToken
    {
        public SqlToken()
            : base()
        {
        }

        public SqlToken(string s)
            : base(s)
        {
        }

        public SqlToken(int t, string s)
            : base(t, s)
        {
        }

        public int Start { get; set; }

        public override string ToString()
        {
            return base.ToString() + " [char=" + Start + "]";
        }
    }
}
