/*
 * Orders calculated alignments by the source offset of their token, so sorting puts them in script
 * order.
 */
using System.Collections.Generic;
using Format.Engine.Formatting.Alignment;

namespace Format.Engine.Formatting.Helpers.Comparers
{
    internal class CalculatedAlignmentComparer : IComparer<CalculatedAlignment>
    {
        #region IComparer<CalculatedAlignment> Members

        public int Compare(CalculatedAlignment x, CalculatedAlignment y)
        {
            return x.Token.Offset.CompareTo(y.Token.Offset);
        }

        #endregion

        /// <summary>
        /// The comparer has no fields, so one shared instance serves every caller.
        /// </summary>
        public static CalculatedAlignmentComparer Instance { get; } = new CalculatedAlignmentComparer();
    }
}
