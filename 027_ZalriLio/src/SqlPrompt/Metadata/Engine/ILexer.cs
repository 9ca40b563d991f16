/*
 * Reads SQL source as tokens. SetSource loads text, GetNext and Current step through it, and
 * ReadRemainingTokens returns the rest. Each IToken carries its text, ids, and start and end
 * offsets.
 */
using System.Collections.Generic;

namespace ZalriLio.SqlPrompt.Metadata.Engine
{
    public interface ILexer
    {
        ServerVersion ServerVersion { get; }

        IToken Current { get; }
        bool GetNext();
        void SetSource(string source, int startingshift);
        IEnumerable<IToken> ReadRemainingTokens();
    }

    public interface IToken
    {
        string Text { get; }
        int TokenID { get; }
        int Start { get; }
        int End { get; }
        int AnyTokenID { get; }
    }
}
