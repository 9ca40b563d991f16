/*
 * Adapts heap table storage for scripting. Segment values come from CreateSegmentStorage as a
 * top-level segment, and compression comes from the wrapped storage. Extra clauses come from a
 * StoragePropertiesScripter that is shared with the parent object.
 */
using ZalriLio.Oracle.Common;
using ZalriLio.Oracle.SchemaCompare.ObjectModel;

namespace ZalriLio.Oracle.SchemaCompare.Scripters
{
    class CreateHeapTableStorage : CreateSegmentStorage, IHeapTableStorageScriptInfo
    {
        private readonly IHeapTableStorage m_Storage;
        private readonly StoragePropertiesScripter m_ParentObjectStorageProperties;

        public CreateHeapTableStorage(IHeapTableStorage storage, DatabaseVersion targetVersion) 
            : base(storage, targetVersion, true)
        {
            m_Storage = storage;
        }

        public CreateHeapTableStorage(IHeapTableStorage storage, DatabaseVersion targetVersion, StoragePropertiesScripter storagePropertiesScripter)
            : base(storage, targetVersion, true)
        {
            m_Storage = storage;
            m_ParentObjectStorageProperties = storagePropertiesScripter;
        }

        public ObjectModel.Interfaces.Enums.CompressionLevel CompressionLevel
        {
            get { return m_Storage.CompressionLevel; }
        }

        public string StorageClauses
        {
            // Reads through the shared scripter, whose in-memory and ILM flags make a clause that
            // another caller already wrote come back empty here.
            get { return m_ParentObjectStorageProperties.GetStorageClauses(); }
        }
    }
}
