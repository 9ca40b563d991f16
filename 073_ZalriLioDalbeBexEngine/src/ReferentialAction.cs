/*
 * Byte-sized referential actions: NoAction 0, Cascade 1, SetNull 2, SetDefault 3.
 */
namespace ZalriLio.DalbeBex.Engine
{
    public enum ReferentialAction : byte
    {
        NoAction,
        Cascade,
        SetNull,
        SetDefault
    }
}
