/*
 * Three outcomes of a table mapping; PartialSuccess comes last, with value 2.
 */
namespace ZalriLio.DalbeBex.Engine
{
    public enum DalbeBexTableMappingStatus
    {
        Success,
        UnableToCompare,
        PartialSuccess
    }
}
