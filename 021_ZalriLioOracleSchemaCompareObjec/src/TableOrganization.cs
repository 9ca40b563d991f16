/*
 * Heap, index and external table organizations; Heap is the default.
 */
namespace ZalriLio.Oracle.SchemaCompare.ObjectModel
{
    public enum TableOrganization
    {
        Heap,
        Index,
        External
    }
}
