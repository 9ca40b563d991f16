/*
 * A four-step rank scale whose values rise with declaration order, Lowest 0 to Highest 3.
 */
namespace Graph.Anchoring
{
    internal enum RankLevel
    {
        Lowest = 0,
        Low = 1,
        High = 2,
        Highest = 3,
    }
}
