/*
 * Wraps non-partitioned index storage as top-level segment storage and adds its compression level,
 * which AppendStorageSqlForIndex writes ahead of the segment clauses.
 */
using ZalriLio.Oracle.Common;
using ZalriLio.Oracle.SchemaCompare.ObjectModel;

namespace ZalriLio.Oracle.SchemaCompare.Scripters
{
    class CreateIndexStorage : CreateSegmentStorage, IIndexStorageScriptInfo
    {
        private readonly IIndexStorage m_Storage;
        public CreateIndexStorage(IIndexStorage storage, DatabaseVersion targetVersion) 
            : base(storage, targetVersion, true)
        {
            m_Storage = storage;
        }

        public ObjectModel.Interfaces.Enums.CompressionLevel CompressionLevel
        {
            get { return m_Storage.CompressionLevel; }
        }
    }
}
