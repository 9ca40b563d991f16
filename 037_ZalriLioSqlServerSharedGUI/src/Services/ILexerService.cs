/*
 * Tokenises SQL for the comparison views. Lex writes formatting for one side into a settable char
 * format, GetScriptTokens returns one token list per input string, from plain text or from one
 * side of comparison strings, and GetColor maps a formatting type to a colour.
 */
using System.Collections.Generic;
using System.Drawing;
using ZalriLio.Compare.CommonUI.Interfaces.LexerService;
using ZalriLio.Compare.CommonUI.Shared.Model;
using ZalriLio.SqlServer.SharedGUI.Controls.ObjectDifferences.Schema;
using ZalriLio.SqlServer.SharedGUI.Utils;

namespace ZalriLio.SqlServer.SharedGUI.Services
{
    public interface ILexerService
    {
        void Lex(ISettableCharFormat charFormat, List<ComparisonString> comparison, bool leftSide);

        IIndexable<IIndexable<SqlToken>> GetScriptTokens(IIndexable<string> text);
        IIndexable<IIndexable<SqlToken>> GetScriptTokens(bool leftSide, List<ComparisonString> comparisonStrings);

        Color GetColor(FormattingType color);
    }
}
