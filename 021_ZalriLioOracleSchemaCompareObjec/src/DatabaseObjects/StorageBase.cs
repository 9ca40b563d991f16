/*
 * Root of the storage model; MakeReadOnly does nothing here, and derived overrides freeze their
 * own parts and then chain down to it.
 */
using ZalriLio.Oracle.SchemaCompare.ObjectModel.Interfaces;
using ZalriLio.Oracle.SchemaCompare.ObjectModel.Interfaces.Storage;
namespace ZalriLio.Oracle.SchemaCompare.ObjectModel.DatabaseObjects
{
    public abstract class StorageBase : IDatabaseObjectStorage
    {
        internal virtual void MakeReadOnly()
        {}
    }
}
