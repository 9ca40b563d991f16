/*
 * Three-value int enum, Value0 through Value2, explicitly numbered 0 to 2.
 */
namespace DependencyTracker.Core
{
    internal enum Anchor : int
    {
        Value0 = 0,
        Value1 = 1,
        Value2 = 2,
    }
}
