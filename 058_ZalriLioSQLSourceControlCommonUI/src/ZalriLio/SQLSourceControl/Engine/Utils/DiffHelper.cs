using System.Collections.Generic;
using ZalriLio.Shared.Utils.TextDifferencing;

namespace ZalriLio.SQLSourceControl.Engine.Utils
{
    /// <summary>
    /// Line-by-line comparison for the difference viewers: the rows come from the shared
    /// DiffMatchPatchHelper, as a list the caller can add its own rows to.
    /// </summary>
    public static class DiffHelper
    {
        public static List<ZalriLio.SQL.Shared.DiffHelper.ComparisonString> CompareStrings(string leftString, string rightString, bool ignoreWhiteSpace, bool caseSensitive)
        {
            return DiffMatchPatchHelper.CompareStrings(leftString, rightString, ignoreWhiteSpace, caseSensitive);
        }

        /// <summary>One row: a left line and a right line (either may be missing).</summary>
        public class ComparisonString : ZalriLio.SQL.Shared.DiffHelper.ComparisonString
        {
            public ComparisonString(string leftString, string rightString) : base(leftString, rightString)
            {
            }
        }
    }
}
