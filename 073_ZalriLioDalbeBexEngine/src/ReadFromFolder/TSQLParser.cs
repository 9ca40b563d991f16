using System.Collections.Generic;
using System.IO;
using antlr;
using ZalriLio.DalbeBex.ASTParser;
using ZalriLio.DalbeBex.ASTParser.Errors;
using ZalriLio.DalbeBex.ASTParser.Factory;
using ZalriLio.DalbeBex.ASTParser.Syntax;

namespace ZalriLio.DalbeBex.Engine.ReadFromFolder
{
    /// <summary>
    /// Parses one script file with the T-SQL structure parser. The results are in the form the
    /// Analyser reads: each statement wrapped in a batch node (GoBlock) spanning from the end of the
    /// previous statement, and a Generic node before the first statement after each GO.
    /// </summary>
    internal sealed class TSQLParser : ITSQLParser
    {
        private const int BatchBreakNodeType = StructureParserTokenTypes.Generic;

        private readonly FileInfo m_FileInfo;
        private readonly LazyFileContents m_FileContents;
        private readonly LexerOptions m_LexerOptions;

        public TSQLParser(FileInfo fileInfo, LazyFileContents fileContents, LexerOptions lexerOptions)
        {
            m_FileInfo = fileInfo;
            m_FileContents = fileContents;
            m_LexerOptions = lexerOptions;
        }

        public ParseResult Parse()
        {
            var results = new List<Element>();
            var parserErrors = new List<ParserError>();
            IStructureParser parser = StandardFactory.CreateParseStream(m_FileContents.ToString(), m_LexerOptions);
            bool firstInBatch = true;
            bool batchBreak = false;
            int statementStart = 0;
            while (true)
            {
                while (parser.LA(1) == StructureParserTokenTypes.GO || parser.LA(1) == StructureParserTokenTypes.SEMICOLON)
                {
                    if (parser.LA(1) == StructureParserTokenTypes.GO)
                    {
                        var go = (SqlToken) parser.LT(1);
                        statementStart = go.Start + go.getText().Length;
                        firstInBatch = true;
                        batchBreak = results.Count > 0;
                    }
                    parser.consume();
                }
                if (parser.LA(1) == StructureParserTokenTypes.EOF)
                    break;

                parser.ClearErrors();
                if (firstInBatch)
                    parser.statementFirstInBatch();
                else
                    parser.statement();
                firstInBatch = false;
                var statement = (Element) parser.getAST();
                while (parser.LA(1) == StructureParserTokenTypes.SEMICOLON)
                    parser.consume();

                foreach (Error error in parser.Errors)
                    parserErrors.Add(CreateParserError(error));
                if (statement == null)
                    continue;

                if (batchBreak)
                {
                    results.Add(new Element { Type = BatchBreakNodeType });
                    batchBreak = false;
                }
                var batch = new Element { Type = StructureParserTokenTypes.GoBlock };
                batch.setFirstChild(statement);
                batch.TreeStart = statementStart;
                batch.TreeEnd = ((SqlToken) parser.LT(1)).Start;
                statementStart = batch.TreeEnd;
                results.Add(batch);
            }
            return new ParseResult
            {
                FileInfo = m_FileInfo,
                FileContents = m_FileContents,
                Results = results,
                ParserErrors = parserErrors,
                ReadFromCache = false
            };
        }

        /// <summary>
        /// The error is placed at the offending token; when the parser named none, at the position
        /// its exception gives, else at the token it stopped before.
        /// </summary>
        private ParserError CreateParserError(Error error)
        {
            IToken token = error.ErrorToken ?? error.LookAhead;
            var cause = error.ErrorCause as RecognitionException;
            bool useCause = error.ErrorToken == null && cause != null && cause.getLine() > 0;
            var sqlToken = token as SqlToken;
            return new ParserError
            {
                File = m_FileInfo,
                Line = useCause ? cause.getLine() : token == null ? 0 : token.getLine(),
                Column = useCause ? cause.getColumn() : token == null ? 0 : token.getColumn(),
                // An offset of 0 makes the message show the text of the line instead.
                Offset = useCause || sqlToken == null ? 0 : sqlToken.Start,
                Text = token == null ? string.Empty : token.getText()
            };
        }
    }
}
