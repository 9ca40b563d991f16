/*
 * Two-value int enum, Value0 as 0 and Value1 as 1.
 */
namespace Status
{
    internal enum Shape2 : int
    {
        Value0 = 0,
        Value1 = 1,
    }
}
