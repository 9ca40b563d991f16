using System.Collections.Generic;
using System.Linq;
using ZalriLio.DalbeBex.ASTParser;
using ZalriLio.DalbeBex.ASTParser.Factory;
using ZalriLio.DalbeBex.ASTParser.Syntax;
using ZalriLio.SqlPrompt.Metadata.Editor;
using ZalriLio.SqlPrompt.Metadata.Script;

namespace ZalriLio.SqlPrompt.Engine.Refactor
{
    /// <summary>
    /// The editor's script parsed statement by statement by 014's parser, batch by batch as the rewriter's
    /// analyser drives it (offsets stay those of the editor's text); parse errors become error markers.
    /// Written from the callers.
    /// </summary>
    internal sealed class ScriptAnalysis
    {
        public ScriptAnalysis(IScriptProvider script)
        {
            Text = script.GetText(0, script.EndIndex);
            var parser = StandardFactory.CreateParseStream(Text, LexerOptions.Defaults);
            var errors = new List<IErrorMarker>();
            var firstInBatch = true;
            while (true)
            {
                while (parser.LA(1) == StructureParserTokenTypes.GO || parser.LA(1) == StructureParserTokenTypes.SEMICOLON)
                {
                    firstInBatch |= parser.LA(1) == StructureParserTokenTypes.GO;
                    parser.consume();
                }
                if (parser.LA(1) == StructureParserTokenTypes.EOF)
                    break;
                parser.ClearErrors();
                if (firstInBatch) parser.statementFirstInBatch(); else parser.statement();
                firstInBatch = false;
                Statements.Add((Element)parser.getAST());
                errors.AddRange(parser.Errors.Select(error =>
                {
                    var start = (error.ErrorToken as SqlToken)?.Start ?? 0;
                    var text = error.ErrorToken?.getText() ?? "";
                    return (IErrorMarker)new ErrorMarker(new Selection(start, start + text.Length, script), "Incorrect syntax near '" + text + "'");
                }));
            }
            Errors = errors;
        }

        public string Text { get; }

        public List<Element> Statements { get; } = new List<Element>();

        public IList<IErrorMarker> Errors { get; }
    }
}
