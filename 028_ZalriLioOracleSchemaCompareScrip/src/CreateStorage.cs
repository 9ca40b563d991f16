/*
 * Provides two bases for storage script info. CreateStorage reads every common storage value from
 * a wrapped IStorage and always asks for the tablespace. UnusedStorage answers null for each value
 * and false for IncludeTablespace, leaving only the target version to subclasses. Derived wrappers
 * override Tablespace, IncludeTablespace or Logging to change what gets scripted.
 */
using ZalriLio.Oracle.Common;
using ZalriLio.Oracle.SchemaCompare.ObjectModel;

namespace ZalriLio.Oracle.SchemaCompare.Scripters
{
    public abstract class CreateStorage : IStorageScriptInfo
    {
        readonly DatabaseVersion m_Version;
        readonly IStorage m_Storage;
        protected CreateStorage(IStorage storage, DatabaseVersion targetVersion)
        {
            m_Storage = storage;
            m_Version = targetVersion;
        }

        public DatabaseVersion TargetVersion
        {
            get { return m_Version; }
        }

        public virtual string Tablespace
        {
            get { return m_Storage.Tablespace; }
        }

        /// <summary>
        /// Defaults to true; CreateLobPartition replaces this with a comparison against its parent
        /// tablespace.
        /// </summary>
        public virtual bool IncludeTablespace
        {
            get { return true; }
        }

        public decimal? InitialExtent
        {
            get { return m_Storage.InitialExtent; }
        }

        public decimal? NextExtent
        {
            get { return m_Storage.NextExtent; }
        }

        public byte? PctIncrease
        {
            get { return m_Storage.PctIncrease; }
        }

        public decimal? MinExtents
        {
            get { return m_Storage.MinExtents; }
        }

        public decimal? MaxExtents
        {
            get { return m_Storage.MaxExtents; }
        }

        public decimal? FreeLists
        {
            get { return m_Storage.FreeLists; }
        }

        public decimal? FreelistGroups
        {
            get { return m_Storage.FreelistGroups; }
        }

        public BufferPool? BufferPool
        {
            get { return m_Storage.BufferPool; }
        }

        /// <summary>
        /// Virtual so a subclass such as CreateLobPartition can read logging from its own typed
        /// storage.
        /// </summary>
        public virtual bool? Logging
        {
            get { return m_Storage.Logging; }
        }
    }

    /// <summary>
    /// Base for wrappers that carry no plain storage values; subclasses must supply TargetVersion
    /// and may override Tablespace or IncludeTablespace.
    /// </summary>
    abstract class UnusedStorage : IStorageScriptInfo
    {
        /// <summary>
        /// The only value subclasses must provide, because LOB partitions built from them still
        /// need a target version.
        /// </summary>
        public abstract DatabaseVersion TargetVersion { get; }

        public virtual string Tablespace
        {
            get { return null; }
        }

        /// <summary>
        /// False, so no TABLESPACE clause is requested for storage that has no tablespace value.
        /// </summary>
        public virtual bool IncludeTablespace
        {
            get { return false; }
        }

        public decimal? InitialExtent
        {
            get { return null; }
        }

        public decimal? NextExtent
        {
            get { return null; }
        }

        public byte? PctIncrease
        {
            get { return null; }
        }

        public decimal? MinExtents
        {
            get { return null; }
        }

        public decimal? MaxExtents
        {
            get { return null; }
        }

        public decimal? FreeLists
        {
            get { return null; }
        }

        public decimal? FreelistGroups
        {
            get { return null; }
        }

        public BufferPool? BufferPool
        {
            get { return null; }
        }

        public bool? Logging
        {
            get { return null; }
        }
    }
}
