/*
 * Maps numeric collation ids to collation names, code pages, encodings and comparers. The
 * id-to-name table is built once by reflection over the SqlParser CollationInfo type. Code pages
 * are derived from collation names by text rules. Compare keeps the last used CollationInfo in
 * static fields, so comparisons that repeat an id reuse it.
 */
using Microsoft.SqlServer.Management.SqlParser.Metadata;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Text.RegularExpressions;

namespace ZalriLio.BackupReader.Collation
{
    internal static partial class Collations
    {
        // matches any collation with the codepage number appended to its end, e.g. _3332_BIN2
        private static readonly Regex m_CodepageRegex = new Regex(@"_(\d{4,5})(_|$)", RegexOptions.Compiled);
        /// <summary>
        /// Fallback returned by GetCollationInfo for any id missing from the lookup.
        /// </summary>
        private static readonly CollationInfo m_LatinComparer = CollationInfo.GetCollationInfo("Latin1_General_100_CI_AI_SC");

        /// <summary>
        /// Keys are .NET encoding names with hyphens and underscores removed and upper-cased, e.g.
        /// "iso-8859-1" becomes "ISO88591". If two names normalise alike, the first code page wins.
        /// </summary>
        private static Dictionary<string, int> CodepageFromCollationLanguageLookup = Encoding.GetEncodings()
            .GroupBy(e => e.Name.Replace("-", "").Replace("_", "").ToUpperInvariant())
            .ToDictionary(g => g.Key, g => g.First().CodePage);

        /// <summary>
        /// Reads the private static field "collationNames" and splits its text on commas into
        /// "id;name" entries. Each id is parsed as the key. A duplicate id or a malformed entry
        /// throws during type initialisation.
        /// </summary>
        internal static Dictionary<int, string> CollationNameFromCollationIdLookup =
            typeof(CollationInfo)
                .GetField("collationNames", BindingFlags.Static | BindingFlags.GetField | BindingFlags.NonPublic)
                .GetValue(null)
                .ToString()
                .Split(new []{','}, StringSplitOptions.RemoveEmptyEntries)
                .ToDictionary(s => int.Parse(s.Split(new []{';'}, StringSplitOptions.RemoveEmptyEntries)[0]), s => s.Split(new []{';'}, StringSplitOptions.RemoveEmptyEntries)[1]);

        // leverage fact that we should have eg 60 pages on a file so this should be a net win despite the overhead
        private static int s_PrevCollationId;
        private static CollationInfo s_CurrentCollation;
        
        // this is not a perfect science - expect to fail sometimes
        internal static int GetCodePageFromCollationName(string collationName)
        {
            // The "_UTF8" suffix is checked first and wins over any number in the name.
            if (collationName.EndsWith("_UTF8", StringComparison.InvariantCultureIgnoreCase)) return 65001;
            // Takes the first run of 4 or 5 digits that follows an underscore and ends at an
            // underscore or at the end of the name, e.g. "X_1252_BIN2" gives 1252.
            Match m = m_CodepageRegex.Match(collationName);
            if (m.Success)
            {
                int chk = int.Parse(m.Groups[1].Value);
                return chk == 1 ? 1252 : chk;
            }
            var match = CodepageFromCollationLanguageLookup
                .FirstOrDefault(d => collationName.StartsWith(d.Key, StringComparison.InvariantCultureIgnoreCase));
            // A default pair has a null Key when no prefix matched, so 1252 is the final fallback.
            return match.Key != null ? match.Value : 1252;
        }

        internal static Encoding GetEncodingFromCollationId(int collationId)
        {
            // Unknown ids resolve through the Latin1 fallback. Encoding.GetEncoding throws if the
            // platform lacks the derived code page.
            return Encoding.GetEncoding(GetCodePageFromCollationName(GetCollationInfo(collationId).Name));
        }
        
        internal static int GetCollationIdFromName(string collation)
        {
			// Linear, case-insensitive scan; an unmatched name returns the default id.
			var match = CollationNameFromCollationIdLookup.FirstOrDefault(d => collation.Equals(d.Value, StringComparison.InvariantCultureIgnoreCase));
			return match.Value != null ? match.Key : GetDefaultCollationId();
		}

        internal static CollationInfo GetCollationInfo(int collationId)
        {
            return CollationNameFromCollationIdLookup.TryGetValue(collationId, out var collationName)
                ? CollationInfo.GetCollationInfo(collationName)
                : m_LatinComparer;
        }
        
        public static int GetDefaultCollationId()
        {
            return 65544;
        }

        internal static int Compare(string s1, string s2, int collationId)
        {
            // Reloads only when nothing is cached yet or the id differs from the previous call.
            if (s_CurrentCollation == null || !(collationId.Equals(s_PrevCollationId)))
            {
                s_PrevCollationId = collationId;
                s_CurrentCollation = GetCollationInfo(collationId);
            }
            
            return s_CurrentCollation != null ? s_CurrentCollation.Comparer.Compare(s1, s2) : m_LatinComparer.Comparer.Compare(s1, s2);
        }
    }
}
