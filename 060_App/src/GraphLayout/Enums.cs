/*
 * FlagState numbers Value0 as 1 and Value1 as 0, so its default value, 0, is Value1.
 */
namespace GraphLayout
{
    internal enum SwitchState : short
    {
        Value0 = 0,
        Value1 = 1,
    }

    internal enum FlagState : int
    {
        Value0 = 1,
        Value1 = 0,
    }

    internal enum ChoiceKind : short
    {
        Value0 = 0,
        Value1 = 1,
    }
}
