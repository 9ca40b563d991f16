using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using ZalriLio.Compare.CommonUI.Interfaces.LexerService;
using ZalriLio.Compare.CommonUI.Shared.Model;
using ZalriLio.SqlServer.SharedGUI.Controls.ObjectDifferences.Schema;
using ZalriLio.SqlServer.SharedGUI.Controls.TextBoxes;
using ZalriLio.SqlServer.SharedGUI.Lexer;
using ZalriLio.SqlServer.SharedGUI.Utils;

namespace ZalriLio.SqlServer.SharedGUI.Services
{
    /// <summary>
    /// Colours a comparison side through ColoringLexer and tokenises scripts through SimpleLexer.
    /// </summary>
    class LexerService : ILexerService
    {
        public void Lex(ISettableCharFormat charFormat, List<ComparisonString> comparison, bool leftSide)
        {
            ColoringLexer.Lex(new FormattableCharSource(charFormat, comparison, leftSide));
        }

        public IIndexable<IIndexable<SqlToken>> GetScriptTokens(IIndexable<string> text)
        {
            return SimpleLexer.GetTokens(text);
        }

        /// <summary>
        /// One token line per comparison line, so the two sides index alike: a line absent on this
        /// side lexes as an empty line.
        /// </summary>
        public IIndexable<IIndexable<SqlToken>> GetScriptTokens(bool leftSide, List<ComparisonString> comparisonStrings)
        {
            var lines = comparisonStrings.Select(c => leftSide ? (c.LeftStringPresent ? c.LeftString : "") : (c.RightStringPresent ? c.RightString : "")).ToList();
            return SimpleLexer.GetTokens(lines.Wrap());
        }

        public Color GetColor(FormattingType color)
        {
            return FormattingUtils.GetFormattingColor(color);
        }
    }
}
