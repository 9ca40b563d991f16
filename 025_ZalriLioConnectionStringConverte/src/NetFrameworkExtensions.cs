// Written for this build: the converter was written against a newer .NET whose string and
// dictionary have these overloads; .NET Framework 4.8 lacks them, so they are given here with the
// same meaning.
using System.Collections.Generic;

namespace ZalriLio.ConnectionStringConverter;

internal static class NetFrameworkExtensions
{
    public static bool StartsWith(this string value, char c) => value.Length > 0 && value[0] == c;

    public static bool EndsWith(this string value, char c) => value.Length > 0 && value[value.Length - 1] == c;

    public static bool Contains(this string value, char c) => value.IndexOf(c) >= 0;

    public static TValue? GetValueOrDefault<TKey, TValue>(this IReadOnlyDictionary<TKey, TValue> dictionary, TKey key)
        => dictionary.TryGetValue(key, out var value) ? value : default;
}
