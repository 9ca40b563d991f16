/*
 * Seven small int-backed enums for the animation code. Each one numbers its members from 0 with
 * consecutive explicit values, so every member keeps its integer even if the members are
 * reordered, and default(T) is always its Value0 member.
 */
namespace Animation
{
    internal enum Orientation : int
    {
        Value0 = 0,
        Value1 = 1,
        Value2 = 2,
        Value3 = 3,
    }

    internal enum Visibility : int
    {
        Value0 = 0,
        Value1 = 1,
    }

    internal enum Alignment : int
    {
        Value0 = 0,
        Value1 = 1,
        Value2 = 2,
        Value3 = 3,
    }

    internal enum Stage : int
    {
        Value0 = 0,
        Value1 = 1,
        Value2 = 2,
    }

    internal enum Priority : int
    {
        Value0 = 0,
        Value1 = 1,
        Value2 = 2,
    }

    internal enum Style2 : int
    {
        Value0 = 0,
        Value1 = 1,
        Value2 = 2,
    }

    internal enum Toggle : int
    {
        Value0 = 0,
        Value1 = 1,
    }
}
