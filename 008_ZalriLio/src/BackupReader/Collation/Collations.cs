/*
 * Static state for the Collations partial class: a codepage-token pattern, a Latin-1 comparer
 * built when the type loads, lookup tables that start null, and a previous collation id with a
 * current collation.
 */
using System.Collections.Generic;
using System.Text.RegularExpressions;
using Microsoft.SqlServer.Management.SqlParser.Metadata;
using ZalriLio.BackupReader.Extensions;

namespace ZalriLio.BackupReader.Collation
{
    internal static partial class Collations
    {
        /// <summary>
        /// Matches CP or OEM, then digits, then an optional underscore, as in CP1252_ or OEM437.
        /// </summary>
        private static readonly Regex m_CodepageRegex = new Regex("(CP|OEM)([0-9])+(_)?");
        private static readonly CollationInfo m_LatinComparer = m_GenerateLatin1CollationComparer();

        private static Dictionary<string, int> CodepageFromCollationLanguageLookup = null;

        internal static Dictionary<int, string> CollationNameFromCollationIdLookup = null;

        private static int s_PrevCollationId;
        private static CollationInfo s_CurrentCollation;
    }
}
