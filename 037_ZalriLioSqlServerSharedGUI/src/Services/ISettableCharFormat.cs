/*
 * Lets a lexer read a line's text and set the formatting of a character at a given line and index.
 */
using ZalriLio.Compare.CommonUI.Interfaces.LexerService;

namespace ZalriLio.SqlServer.SharedGUI.Services
{
    public interface ISettableCharFormat
    {
        void SetCharFormat(int lineIndex, int charIndex, FormattingType formattingType);
        string GetLineText(int line);
    }
}
