/*
 * Makes a Superpower parser optional: when it fails, the fallback Parse.Return succeeds with null.
 */
using System;
using Superpower;

namespace ZalriLio.ConnectionStringConverter.StringConverters;

internal static class TextParserClassExtensions
{
    public static TextParser<T> OptionalOrNull<T>(this TextParser<T> parser)
        where T: class
    {
        if (parser == null)
        {
            throw new ArgumentNullException(nameof(parser));
        }

        return Combinators.Or(parser.Select(r => r)!, Parse.Return<T>(null!));
    }
}
