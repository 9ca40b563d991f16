/*
 * Turns a partitioned storage model into script info for CREATE statements. The constructor passes
 * the storage to the segment-storage base with a true flag and keeps its own reference. Each
 * property reads straight through to that stored model, except LOB partitions, which are
 * rewrapped.
 */
using System.Collections.Generic;
using System.Linq;
using ZalriLio.Oracle.Common;
using ZalriLio.Oracle.SchemaCompare.ObjectModel;
using ZalriLio.Oracle.SchemaCompare.ObjectModel.Interfaces.Enums;
using ZalriLio.Oracle.SchemaCompare.ObjectModel.Interfaces.Storage;

namespace ZalriLio.Oracle.SchemaCompare.Scripters
{
    internal abstract class CreatePartitionedStorage : CreateSegmentStorage, IPartitionedStorageScriptInfo
    {
        private readonly IPartitionedStorage m_Storage;

        protected CreatePartitionedStorage(IPartitionedStorage storage, DatabaseVersion targetVersion)
            : base(storage, targetVersion, true)
        {
            m_Storage = storage;
        }

        public PartitioningType PartitioningType => m_Storage.PartitioningType;

        public PartitioningType SubpartitioningType => m_Storage.SubpartitioningType;

        public IEnumerable<string> PartitionFields => m_Storage.PartitionFields;

        public IEnumerable<string> SubpartitionFields => m_Storage.SubpartitionFields;

        public abstract IEnumerable<IPartitionScriptInfo> Partitions { get; }

        /// <summary>
        /// Select is lazy and nothing caches its result, so each enumeration builds a new set of
        /// CreateLobPartition wrappers using the current target version and this object's
        /// Tablespace.
        /// </summary>
        public override IEnumerable<ILobPartitionScriptInfo> LobPartitions => ((ISegmentStorage)m_Storage).LobPartitions.Select(l => new CreateLobPartition(l, TargetVersion, true, Tablespace));

        public CompressionLevel CompressionLevel => ((ICompression)m_Storage).CompressionLevel;

        public string RangeIntervalExpression => m_Storage.RangeIntervalExpression;
    }
}
