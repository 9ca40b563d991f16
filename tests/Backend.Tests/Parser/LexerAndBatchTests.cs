using System.Collections.Generic;
using System.IO;
using antlr;
using ZalriLio.DalbeBex.ASTParser;
using ZalriLio.DalbeBex.ASTParser.Factory;
using Xunit;

namespace Backend.Tests.Parser
{
    /// <summary>
    /// The script is cut into tokens and the filter the parser
    /// reads from splits it into batches at GO.
    /// </summary>
    public class LexerAndBatchTests
    {
        private static List<IToken> Tokens(string sql, bool expectingGos = true)
        {
            var filter = new StructureFilter(new StructureLexer(new StringReader(sql)), expectingGos);
            var tokens = new List<IToken>();
            IToken token;
            do
            {
                token = filter.nextToken();
                tokens.Add(token);
            }
            while (token.Type != StructureParserTokenTypes.EOF);
            return tokens;
        }

        private static int[] Types(IEnumerable<IToken> tokens)
        {
            var types = new List<int>();
            foreach (var token in tokens) types.Add(token.Type);
            return types.ToArray();
        }

        [Fact]
        public void AScriptIsCutIntoBatchesAtGo()
        {
            var tokens = Tokens("SELECT name FROM dbo.t -- all\r\nGO\r\nselect 2");
            Assert.Equal(new[]
            {
                StructureParserTokenTypes.SELECT, StructureParserTokenTypes.NAME, StructureParserTokenTypes.FROM,
                StructureParserTokenTypes.Identifier, StructureParserTokenTypes.DOT, StructureParserTokenTypes.Identifier,
                StructureParserTokenTypes.GO, StructureParserTokenTypes.SELECT, StructureParserTokenTypes.Integer,
                StructureParserTokenTypes.EOF
            }, Types(tokens));
            Assert.Equal(17, ((SqlToken) tokens[3]).Start);
            var go = tokens[6];
            Assert.Equal(2, go.getLine());
            Assert.Equal(1, go.getColumn());
        }

        [Fact]
        public void GoWithACountIsOneSeparatorAndGoInsideALineIsAName()
        {
            var tokens = Tokens("select 1\nGO 3\nselect go");
            Assert.Equal(StructureParserTokenTypes.GO, tokens[2].Type);
            Assert.Equal("GO 3", tokens[2].getText());
            Assert.Equal(StructureParserTokenTypes.Identifier, tokens[4].Type);
            Assert.Equal("go", tokens[4].getText());
        }

        [Fact]
        public void WithoutGosExpectedGoStaysAName()
        {
            var tokens = Tokens("select 1\nGO\n", expectingGos: false);
            Assert.Equal(StructureParserTokenTypes.Identifier, tokens[2].Type);
        }

        [Fact]
        public void LiteralsVariablesAndQuotedNamesAreKept()
        {
            var tokens = Tokens("set @v = N'it''s' + [a b] + 0x1F + 1.5e3");
            Assert.Equal(new[]
            {
                StructureParserTokenTypes.SET, StructureParserTokenTypes.Variable, StructureParserTokenTypes.EQUALS,
                StructureParserTokenTypes.UnicodeStringLiteral, StructureParserTokenTypes.PLUS,
                StructureParserTokenTypes.Identifier, StructureParserTokenTypes.PLUS, StructureParserTokenTypes.HexLiteral,
                StructureParserTokenTypes.PLUS, StructureParserTokenTypes.Real, StructureParserTokenTypes.EOF
            }, Types(tokens));
            Assert.Equal("N'it''s'", tokens[3].getText());
            Assert.Equal("[a b]", tokens[5].getText());
        }

        [Fact]
        public void AnUnclosedStringIsALexerError()
        {
            var tokens = Tokens("select 'abc");
            Assert.Equal(StructureParserTokenTypes.LexerError, tokens[1].Type);
            Assert.Equal(StructureParserTokenTypes.EOF, tokens[2].Type);
        }
    }
}
