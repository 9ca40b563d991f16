using System.Collections.Generic;
using System.Linq;
using Xunit;
using ZalriLio.Oracle;
using ZalriLio.Oracle.Utils;

namespace Backend.Tests
{
    public class OracleObjectTests
    {
        private static List<SqlTokenType> Lex(string sql, SqlLexerOptions options)
        {
            var lexer = new SimpleSqlLexer(sql, options);
            var types = new List<SqlTokenType>();
            while (lexer.MoveNext())
                types.Add(lexer.Current.Type);
            return types;
        }

        [Fact]
        public void TrailingSemicolonsAreDroppedOnlyAtTheEnd()
        {
            var types = Lex("s.f(x); g ; ; -- done", SqlLexerOptions.RemoveTrailingSemiColons);

            Assert.Equal("IDENTIFIER DOT IDENTIFIER LPAREN IDENTIFIER RPAREN SEMICOLON IDENTIFIER", string.Join(" ", types));
            Assert.Equal(2, Lex("g ; ;", SqlLexerOptions.Default).Count(t => t == SqlTokenType.SEMICOLON));
        }

        [Fact]
        public void SqlStringWritesEachLineBreakOnce()
        {
            Assert.Equal("'a'||CHR(13)||CHR(10)||\r\n'b'||CHR(10)||\r\n'c'", "a\r\nb\nc".SqlString());
        }

        [Fact]
        public void EmptyParensListKeepsItsParentheses()
        {
            var sw = new StringWriter();
            sw.Append("f");
            sw.AppendParensList(new string[0]);
            Assert.Equal("f()", sw.ToString());
        }
    }
}
