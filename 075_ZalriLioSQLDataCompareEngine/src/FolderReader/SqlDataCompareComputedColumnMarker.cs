using System;

namespace ZalriLio.SQLDataCompare.Engine.FolderReader
{
    /// <summary>
    /// Stands for the value of a computed column that a source could not give (such as a computed
    /// column of a view read with NOEXPAND); the results store keeps it as a type byte with no
    /// payload, and a pair of computed columns holding it compares equal.
    /// </summary>
    public class SqlDataCompareComputedColumnMarker : IComparable
    {
        /// <summary>
        /// 0 for another marker, otherwise 1.
        /// </summary>
        public int CompareTo(object o)
        {
            return (o is SqlDataCompareComputedColumnMarker) ? 0 : 1;
        }
    }
}
