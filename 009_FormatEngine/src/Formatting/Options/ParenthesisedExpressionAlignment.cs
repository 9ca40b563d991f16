/*
 * Parenthesised expression alignment choices numbered 1 to 5; the whole type is marked obsolete,
 * so any use raises an obsolete warning, and TabbedFromOpeningBracket is also marked on its own.
 */
using System;

namespace Format.Engine.Formatting.Options
{
    [Obsolete]
    public enum ParenthesisedExpressionAlignment
    {
        ToStartOfOpeningBracket = 1,
        ToEndOfOpeningBracket,
        ToStatement,
        Tabbed,
        [Obsolete]
        TabbedFromOpeningBracket
    }
}
