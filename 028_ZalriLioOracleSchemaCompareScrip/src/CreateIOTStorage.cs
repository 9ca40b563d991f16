/*
 * Presents IOT storage to the scripter: every property reads the wrapped storage, and the target
 * version is kept here because the class does not derive from CreateStorage.
 */
using ZalriLio.Oracle.Common;
using ZalriLio.Oracle.SchemaCompare.ObjectModel;

namespace ZalriLio.Oracle.SchemaCompare.Scripters
{
    sealed class CreateIOTStorage : IIOTStorageScriptInfo
    {
        readonly DatabaseVersion m_Version;
        readonly IIOTStorage m_Storage;

        public CreateIOTStorage(IIOTStorage storage, DatabaseVersion targetVersion)
        {
            m_Storage = storage;
            m_Version = targetVersion;
        }

        public DatabaseVersion TargetVersion
        {
            get { return m_Version; }
        }

        /// <summary>
        /// Typed as object; StorageScripter type-tests it as index, segment or partitioned index
        /// storage.
        /// </summary>
        public object IndexStorage
        {
            get { return m_Storage.IndexStorage; }
        }

        public bool? MappingTable
        {
            get { return m_Storage.MappingTable; }
        }

        public byte? PctThreshold
        {
            get { return m_Storage.PctThreshold; }
        }

        public ISegmentStorageScriptInfo OverflowStorage
        {
            get
            {
                // Builds a new top-level wrapper on each read, or returns null when there is no
                // overflow segment.
                return m_Storage.OverflowStorage == null ? null : new CreateSegmentStorage(m_Storage.OverflowStorage, m_Version, true);
            }
        }

        public string OverflowColumn
        {
            get { return m_Storage.OverflowColumn; }
        }
    }
}
