using System.Linq;
using Xunit;
using ZalriLio.Oracle;
using ZalriLio.Oracle.BatchSplitting;
using ZalriLio.Oracle.Utils;

namespace Backend.Tests.OracleSchema
{
    public class BatchSplittingTests
    {
        const string Script =
            "SET DEFINE OFF\n" +
            "CREATE TABLE t (id NUMBER, type VARCHAR2(10));\n" +
            "CREATE OR REPLACE PACKAGE BODY p AS\n" +
            "  PROCEDURE a IS BEGIN NULL; END a;\n" +
            "  FUNCTION f RETURN NUMBER IS BEGIN IF 1 = 1 THEN RETURN 1; END IF; END;\n" +
            "END p;\n" +
            "/\n" +
            "CREATE OR REPLACE TRIGGER trg BEFORE INSERT ON t FOR EACH ROW\n" +
            "BEGIN :new.id := 1; END;\n" +
            "/\n" +
            "-- a comment; not a statement\n" +
            ";\n" +
            "GRANT SELECT ON t TO someone;\n" +
            "SELECT 'a;b' FROM dual";

        [Fact]
        public void SplitsScriptIntoStatements()
        {
            var statements = ScriptSplitter.Split(Script).ToList();

            Assert.Equal(new[]
            {
                "SET DEFINE OFF",
                "CREATE TABLE t (id NUMBER, type VARCHAR2(10))",
                "CREATE OR REPLACE PACKAGE BODY p AS\n  PROCEDURE a IS BEGIN NULL; END a;\n  FUNCTION f RETURN NUMBER IS BEGIN IF 1 = 1 THEN RETURN 1; END IF; END;\nEND p;",
                "CREATE OR REPLACE TRIGGER trg BEFORE INSERT ON t FOR EACH ROW\nBEGIN :new.id := 1; END;",
                "GRANT SELECT ON t TO someone",
                "SELECT 'a;b' FROM dual",
            }, statements.Select(s => s.Text));
            Assert.True(statements[0].IsSqlPlus);
            Assert.False(statements[1].IsSqlPlus);
            Assert.Equal(1, statements[1].Start.Line);
        }

        [Fact]
        public void BlockInsideAnExceptionHandlerStaysInItsStatement()
        {
            var statements = ScriptSplitter.Split(
                "BEGIN\n  NULL;\nEXCEPTION WHEN OTHERS THEN\n  BEGIN ROLLBACK; END;\n  RAISE;\nEND;\nSELECT 1 FROM dual").ToList();

            Assert.Equal(new[]
            {
                "BEGIN\n  NULL;\nEXCEPTION WHEN OTHERS THEN\n  BEGIN ROLLBACK; END;\n  RAISE;\nEND;",
                "SELECT 1 FROM dual",
            }, statements.Select(s => s.Text));
        }

        [Fact]
        public void CaseEndInsideABlockDoesNotEndTheBlock()
        {
            const string block =
                "BEGIN\n  SELECT CASE WHEN x > 0 THEN 'y' ELSE 'n' END INTO v FROM t;\n" +
                "  SELECT CASE x WHEN 1 THEN 'a' END flag INTO v FROM t;\n  CASE v WHEN 'y' THEN NULL; END CASE;\nEND;";
            var statements = ScriptSplitter.Split(block + "\nSELECT 1 FROM dual").ToList();

            Assert.Equal(new[] { block, "SELECT 1 FROM dual" }, statements.Select(s => s.Text));
        }

        [Fact]
        public void LexerReadsKeywordsStringsAndSymbols()
        {
            var lexer = new SimpleSqlLexer("select 'it''s', q'[x]' from \"My Tab\"; -- done");
            var tokens = Enumerable.Range(0, 7).Select(_ => { lexer.MoveNext(); return lexer.Current; }).ToList();

            Assert.Equal("KEYWORD_SELECT STRING COMMA STRING KEYWORD_FROM IDENTIFIER SEMICOLON",
                string.Join(" ", tokens.Select(t => t.Type)));
            Assert.Equal("it's", tokens[1].Text);
            Assert.Equal("x", tokens[3].Text);
            Assert.Equal("My Tab", tokens[5].Text);
            Assert.False(lexer.MoveNext());
        }

        [Fact]
        public void UnknownCharacterFailsUnlessSkipped()
        {
            Assert.Throws<System.ArgumentException>(() => new SimpleSqlLexer("select #").SkipTo(SqlTokenType.EOF));
            Assert.True(new SimpleSqlLexer("select # from dual", SqlLexerOptions.SkipUnknownStrings).SkipBeyond(SqlTokenType.UNKNOWN));
        }

        [Fact]
        public void LexerReplaceSwapsOnlyChosenTokens()
        {
            var result = SimpleSqlLexer.LexerReplace("SELECT a FROM old_name", t => t.Text == "OLD_NAME" ? "new_name" : null);
            Assert.Equal("SELECT a FROM new_name", result);
        }
    }
}
