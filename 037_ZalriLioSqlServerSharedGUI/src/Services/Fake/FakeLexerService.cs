/*
 * Performs no lexing. Lex leaves the character format untouched, both GetScriptTokens overloads
 * return null rather than an empty collection, and every formatting type maps to black. Callers
 * reading the tokens must therefore handle null.
 */
using System.Collections.Generic;
using System.Drawing;
using ZalriLio.Compare.CommonUI.Interfaces.LexerService;
using ZalriLio.Compare.CommonUI.Shared.Model;
using ZalriLio.SqlServer.SharedGUI.Controls.ObjectDifferences.Schema;
using ZalriLio.SqlServer.SharedGUI.Utils;

namespace ZalriLio.SqlServer.SharedGUI.Services.Fake
{
    class FakeLexerService : ILexerService
    {

        public void Lex(ISettableCharFormat charFormat, List<ComparisonString> comparison, bool leftSide)
        {
            
        }

        public IIndexable<IIndexable<SqlToken>> GetScriptTokens(IIndexable<string> text)
        {
            return null;
        }

        public IIndexable<IIndexable<SqlToken>> GetScriptTokens(bool leftSide, List<ComparisonString> comparisonStrings)
        {
            return null;
        }

        public Color GetColor(FormattingType color)
        {
            return Color.Black;
        }
    }
}
