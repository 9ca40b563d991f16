/*
 * Compares with another ISqlComparable in a ComparisonContext, yielding EqualityDifference
 * entries.
 */
using System.Collections.Generic;

namespace ZalriLio.DalbeBex.Engine.Model
{
    public interface ISqlComparable
    {
        IEnumerable<EqualityDifference> CompareWith(ISqlComparable obj, ComparisonContext context);
    }
}
