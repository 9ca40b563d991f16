/*
 * Counts how often each keyword in a fixed list of SQL keywords appears in a script, ignoring case
 * and matching whole words only.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;

namespace ZalriLio.SQLSourceControl.CommonUI.Controls.MigrationBlocks
{
    internal static class MigrationScriptKeywordCounter
    {
        private static Regex SurroundedByWhitespace(string keyword)
        {
            // Despite the method name, \b marks word boundaries, not whitespace, so DROP counts in
            // "DROP;" and "(DROP" but not in "DROPPED". The keyword is inserted unescaped, which
            // is what lets EXEC(UTE)? act as a pattern.
            return new Regex(@"\b" + keyword + @"\b", RegexOptions.IgnoreCase | RegexOptions.CultureInvariant);
        }

        internal static IDictionary<string, int> GetKeywordCounts(string value)
        {
            // The EXEC(UTE)? entry is stored under the key EXECUTE and counts both EXEC and
            // EXECUTE. Entries can overlap: "UPDATE STATISTICS t" adds 1 to both UPDATE STATISTICS
            // and UPDATE. Empty input gives 0 for every key.
            return s_SqlKeywords.ToDictionary(keyword => keyword.Replace("EXEC(UTE)?", "EXECUTE"), keyword => SurroundedByWhitespace(keyword).Matches(value).Count, StringComparer.OrdinalIgnoreCase);
        }

        private static readonly string[] s_SqlKeywords = new[]
                                          {
                                              "CREATE",
                                              "ALTER",
                                              "DROP",
                                              "DISABLE",
                                              "ENABLE",
                                              "TRUNCATE",
                                              "UPDATE STATISTICS",
                                              "INSERT",
                                              "SELECT",
                                              "DELETE",
                                              "UPDATE",
                                              "MERGE",
                                              "EXEC(UTE)?",
                                          };
    }
}
