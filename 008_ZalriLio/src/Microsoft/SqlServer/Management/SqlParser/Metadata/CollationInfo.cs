/*
 * Maps a collation name to a shared CollationInfo whose comparer wraps a culture's CompareInfo and
 * compare options, using the Latin1_General_BIN entry for unknown names.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;

namespace Microsoft.SqlServer.Management.SqlParser.Metadata
{
    internal sealed partial class CollationInfo
    {
        private const string DefaultCollationName = "Latin1_General_BIN";
        public string Name { get; private set; }
        public IComparer<string> Comparer { get; private set; }

        private static IDictionary<string, CollationInfo> s_Collations = null;

        private CollationInfo(string name, CultureInfo cultureInfo, CompareOptions compareOptions)
        {
            this.Name = name;
            // The comparer applies these options on every comparison through the culture's
            // CompareInfo.
            this.Comparer = new CompareHelper(cultureInfo.CompareInfo, compareOptions);
        }

        public static CollationInfo GetCollationInfo(string collationName)
        {
            if (collationName == null)
                throw new ArgumentNullException("collationName");

            CollationInfo result;
            if (s_Collations.TryGetValue(collationName, out result))
                return result;

            // Unknown names return the default entry instead of throwing, so that entry must be in
            // the table.
            return s_Collations[DefaultCollationName];
        }
    }
}
