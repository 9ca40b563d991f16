/*
 * Four priorities in ascending order, from Lowest (0) to Highest (3).
 */
namespace Priorities
{
    internal enum Priority
    {
        Lowest,
        Low,
        High,
        Highest
    }
}
