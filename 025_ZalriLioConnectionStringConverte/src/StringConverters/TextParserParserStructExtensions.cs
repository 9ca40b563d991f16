using System;
using Superpower;
using Superpower.Model;

namespace ZalriLio.ConnectionStringConverter.StringConverters;

internal static class TextParserParserStructExtensions
{
    /// <summary>Parses a value if one is present, otherwise returns a <see langword="null"/> Nullable&lt;T&gt;.</summary>
    public static TextParser<T?> OptionalOrNull<T>(this TextParser<T> parser)
        where T : struct
    {
        if (parser == null) throw new ArgumentNullException(nameof(parser));

        // Without Or, a missing value would fail the parse; Return makes absence succeed with null
        // and consume no input.
        return parser.Select(r => (T?)r).Or(Parse.Return<T?>(null));
    }
}
