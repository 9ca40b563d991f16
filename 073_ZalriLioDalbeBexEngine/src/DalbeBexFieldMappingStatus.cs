/*
 * Two outcomes of a field mapping: Success (0) or UnableToCompare (1).
 */
namespace ZalriLio.DalbeBex.Engine
{
    public enum DalbeBexFieldMappingStatus
    {
        Success,
        UnableToCompare
    }
}
