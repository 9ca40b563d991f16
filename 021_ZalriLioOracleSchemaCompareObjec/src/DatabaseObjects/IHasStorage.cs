/*
 * Internal contract for database objects that expose a readable storage block plus write-only
 * parallel degree and instance values.
 */
namespace ZalriLio.Oracle.SchemaCompare.ObjectModel.DatabaseObjects
{
    internal interface IHasStorage : IDatabaseObject
    {
        StorageBase Storage { get; }
        short? ParallelDegree { set; }
        short? ParallelInstances { set; }
    }
}
