/*
 * Exposes string collections for filtering by value, by substring or by exact match, alongside a
 * delegate type that tests for a substring at an index.
 */
using System.Collections.Generic;

namespace ZalriLio.SqlServer.SharedGUI.Utils.StringFilter
{
    internal delegate bool MatchesSubstring(int index, string substring);

    internal interface IStringFilterable
    {
        ICollection<string> FilterValues { get; }
        ICollection<string> FilterSubstrings { get; }
        ICollection<string> FilterExact { get; }
    }
}
