/*
 * Token categories for parser helpers: normal text, whitespace, strings, comments, keywords.
 */
namespace ZalriLio.DalbeBex.Engine
{
    using System;

    public enum ParserHelperTokenType
    {
        Normal,
        WhiteSpace,
        String,
        SingleLineComment,
        MultiLineComment,
        Keyword
    }
}
