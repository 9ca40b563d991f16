/*
 * Flags combine bitwise; each is a distinct power of two, so for example 1 | 4 gives 5.
 */
using System;

namespace ZalriLio.Oracle
{
    [Flags]
    public enum SqlLexerOptions
    {
        Default = 0,
        IncludeWhitespaceAndCommentTokens = 1,
        SkipUnknownStrings = 2,
        RemoveTrailingSemiColons = 4
    }
}
