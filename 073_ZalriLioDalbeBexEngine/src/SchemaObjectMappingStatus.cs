/*
 * Three outcomes of a schema object mapping, with PartialSuccess at 2.
 */
namespace ZalriLio.DalbeBex.Engine
{
    public enum SchemaObjectMappingStatus
    {
        Success,
        UnableToCompare,
        PartialSuccess
    }
}
