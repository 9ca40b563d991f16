using System;
using System.Linq;
using ZalriLio.SqlServer.SharedGUI.Services;

namespace ZalriLio.SQLToolsUI.ProjectConfiguration
{
    /// <summary>
    /// The collations a scripts folder may name as its default: the shared GUI's list of known
    /// collations, sorted so that callers can look a name up with Array.BinarySearch.
    /// </summary>
    internal static class CollationCatalog
    {
        public static readonly string[] Collations = Sorted(new SupportedCollationList().GetKnownCollations().ToArray());

        private static string[] Sorted(string[] collations)
        {
            Array.Sort(collations);
            return collations;
        }
    }
}
