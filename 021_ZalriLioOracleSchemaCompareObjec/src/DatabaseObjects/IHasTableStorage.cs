/*
 * Adds write-only row-dependency and cache flags to the storage contract.
 */
namespace ZalriLio.Oracle.SchemaCompare.ObjectModel.DatabaseObjects
{
    internal interface IHasTableStorage : IHasStorage
    {
        bool RowDependencies { set; }
        bool Cache { set; }
    }
}
