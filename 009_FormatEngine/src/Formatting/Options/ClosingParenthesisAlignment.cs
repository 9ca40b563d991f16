/*
 * Closing parenthesis alignment choices; the obsolete EndOfLine = 1 and ToContents = 4 still hold
 * their numbers, which keeps ToClause = 3 and Tabbed = 5.
 */
using System;

namespace Format.Engine.Formatting.Options
{
    public enum ClosingParenthesisAlignment
    {
        [Obsolete]
        EndOfLine = 1,
        ToOpeningBracket,
        ToClause,
        [Obsolete]
        ToContents,
        Tabbed
    }
}
