/*
 * Models one partition of a partitioned heap table. It gets its segment storage from its base
 * classes, owns the collection of its heap-table subpartitions, and hides the per-partition
 * physical attributes when partitioning is by hash. The partitioning type is fixed at
 * construction, and every overridden storage getter checks it. MakeReadOnly freezes the
 * subpartitions before the partition's own state, so one call freezes the whole tree below it.
 */
using ZalriLio.Shared.Utils.Collections;
using ZalriLio.Oracle.SchemaCompare.ObjectModel.Interfaces;
using ZalriLio.Oracle.SchemaCompare.ObjectModel.Interfaces.Storage;

namespace ZalriLio.Oracle.SchemaCompare.ObjectModel.DatabaseObjects
{
    internal sealed class HeapTablePartition : Partition, IHeapTablePartition
    {
        /// <summary>
        /// Created once in the constructor and exposed both directly and through the interface;
        /// only its contents change, never the reference.
        /// </summary>
        readonly SubpartitionCollection<IHeapTableSubpartition> m_Subpartitions;

        private readonly PartitioningType m_PartitioningType;
        
        #region Ctors

        /// <summary>
        /// Name, value, part number, indexing and the in-memory source go to Partition;
        /// subPartCount is only handed to the subpartition collection's constructor.
        /// </summary>
        internal HeapTablePartition(string name, string value, int partNumber, int subPartCount, PartitioningType partitioningType, Interfaces.Enums.PartitionIndexing partitionIndexing, IInMemory im) : base(name, value, partNumber, partitionIndexing, im)
        {
            m_PartitioningType = partitioningType;
            m_Subpartitions = new SubpartitionCollection<IHeapTableSubpartition>(subPartCount);
        }

        #endregion

        #region Subpartitions

        public SubpartitionCollection<IHeapTableSubpartition> Subpartitions
        {
            get { return m_Subpartitions; }
        }

        IOrderedKeyedCollection<IHeapTableSubpartition> IHeapTablePartition.Subpartitions
        {
            get { return Subpartitions; }
        }

        #endregion

        #region MakeReadOnly

        #region MakeReadOnly Implementation

        /// <summary>
        /// Each entry is cast to HeapTableSubpartition, so the collection must hold only that
        /// concrete type; the children are frozen first, then base.MakeReadOnly freezes the LOB
        /// partitions and the segment flag.
        /// </summary>
        internal override void MakeReadOnly()
        {
            foreach (HeapTableSubpartition subPartition in Subpartitions)
            {
                subPartition.MakeReadOnly();
            }

            base.MakeReadOnly();
        }

        #endregion

        #endregion

       
        #region PctFree
        /// <summary>
        /// Under hash partitioning this getter and those below report null whatever was stored: a
        /// stored PctFree of 10 reads as null under Hash and as 10 under Range. PctIncrease,
        /// Tablespace and BufferPool are not overridden and still report the stored value.
        /// </summary>
        public override byte? PctFree
        {
            get { return m_PartitioningType == PartitioningType.Hash ?  null : base.PctFree; }
        }
        #endregion
        #region PctUsed
        public override byte? PctUsed
        {
            get { return m_PartitioningType == PartitioningType.Hash ? null : base.PctUsed; }
        }
        #endregion
        #region IniTrans
        public override byte? IniTrans
        {
            get { return m_PartitioningType == PartitioningType.Hash ? null : base.IniTrans; }
        }
        #endregion
        #region InitialExtent
        public override decimal? InitialExtent
        {
            get { return m_PartitioningType == PartitioningType.Hash ? null : base.InitialExtent; }
        }
        #endregion
        #region NextExtent
        public override decimal? NextExtent
        {
            get { return m_PartitioningType == PartitioningType.Hash ? null : base.NextExtent; }
        }

        #endregion
        #region MinExtents
        public override decimal? MinExtents
        {
            get { return m_PartitioningType == PartitioningType.Hash ? null : base.MinExtents; }
        }

        #endregion
        #region MaxExtents
        public override decimal? MaxExtents
        {
            get { return m_PartitioningType == PartitioningType.Hash ? null : base.MaxExtents; }
        }

        #endregion
        #region FreeLists
        public override decimal? FreeLists
        {
            get { return m_PartitioningType == PartitioningType.Hash ? null : base.FreeLists; }
        }

        #endregion
        #region FreelistGroups
        public override decimal? FreelistGroups
        {
            get { return m_PartitioningType == PartitioningType.Hash ? null : base.FreelistGroups; }

        }

        #endregion
        #region Logging
        public override bool? Logging
        {
            get { return m_PartitioningType == PartitioningType.Hash ? null : base.Logging; }

        }
        #endregion
    }
}
