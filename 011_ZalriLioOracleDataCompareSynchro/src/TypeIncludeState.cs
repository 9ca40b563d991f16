/*
 * Inclusion state with explicit values. Zero, the default, is Undefined.
 */
namespace ZalriLio.Oracle.DataCompare.Synchronization
{
    public enum TypeIncludeState
    {
        Undefined = 0,
        Included = 1,
        PartiallyIncluded = 2,
        Excluded = 3
    }
}
