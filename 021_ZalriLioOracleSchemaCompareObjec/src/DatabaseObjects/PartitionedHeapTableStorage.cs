/*
 * Describes the partitioned storage of a heap table: the partition collection, an optional default
 * subpartition template and, for reference partitioning, the key that names the parent. The
 * collections start mutable. MakeReadOnly sets a local flag, freezes each partition and each
 * template subpartition, then lets the base classes freeze the field lists and LOB partitions.
 * After that, a template that was never created is answered with one shared empty instance instead
 * of being allocated.
 */
using System.Collections.Generic;
using ZalriLio.Oracle.SchemaCompare.ObjectModel.Interfaces;
using ZalriLio.Shared.Utils.Collections;

namespace ZalriLio.Oracle.SchemaCompare.ObjectModel.DatabaseObjects
{
    public sealed class PartitionedHeapTableStorage : PartitionedStorage, IPartitionedHeapTableStorage
    {
        /// <summary>
        /// Shared by every read-only instance that never had a template, so it must never be
        /// filled.
        /// </summary>
        static readonly SubpartitionTemplateCollection s_DefaultSubpartTemplate = new SubpartitionTemplateCollection(0);

        bool m_ReadOnly;
        /// <summary>
        /// Stays null when the constructor without isAutomatic is used.
        /// </summary>
        bool? m_IsAutomatic;
        readonly PartitionCollection<IHeapTablePartition> m_Partitions;

        readonly string m_ReferencePartitionKey;

        SubpartitionTemplateCollection m_SubpartitionTemplate;

        internal PartitionedHeapTableStorage(PartitioningType partType, PartitioningType subPartType, bool? isAutomatic, int partCount, int defSubpartCount) : 
            base(partType, subPartType)
        {
            m_IsAutomatic = isAutomatic;
            m_Partitions = new PartitionCollection<IHeapTablePartition>();
            // A non-positive default count leaves the template null, to be created lazily or
            // replaced by the shared empty one.
            if (defSubpartCount > 0)
            {
                m_SubpartitionTemplate = new SubpartitionTemplateCollection(defSubpartCount);
            }
        }

        internal PartitionedHeapTableStorage(PartitioningType partType, PartitioningType subPartType, int defSubpartCount) : base(partType, subPartType)
        {
            m_Partitions = new PartitionCollection<IHeapTablePartition>();
            if (defSubpartCount > 0)
            {
                m_SubpartitionTemplate = new SubpartitionTemplateCollection(defSubpartCount);
            }
        }

        /// <summary>
        /// Reference partitioning has no subpartitioning and no template here; the key is only
        /// stored.
        /// </summary>
        internal PartitionedHeapTableStorage(string referencePartKey, int partCount) : base(ZalriLio.Oracle.SchemaCompare.ObjectModel.PartitioningType.Reference, ZalriLio.Oracle.SchemaCompare.ObjectModel.PartitioningType.None)
        {
            m_Partitions = new PartitionCollection<IHeapTablePartition>();
            m_ReferencePartitionKey = referencePartKey;
        }

        #region ReferencePartitionKey
        public string ReferencePartitionKey
        {
            get {return m_ReferencePartitionKey;}
        }
        #endregion

        #region IsAutomatic
        public bool? IsAutomatic
        {
            get { return m_IsAutomatic; }
        }
        #endregion

        #region Partitions
        public PartitionCollection<IHeapTablePartition> Partitions
        {
            get {return m_Partitions;}
        }


        IOrderedKeyedCollection<IHeapTablePartition> IPartitionedHeapTableStorage.Partitions
        {
            get { return Partitions; }
        }

        #endregion

        #region SubpartitionTemplate
        public SubpartitionTemplateCollection SubpartitionTemplate
        {
            get
            {
                // While the object is mutable, the first read creates a collection constructed
                // with 1 and keeps it, so reading this property can change state.
                if (m_SubpartitionTemplate == null)
                {
                    if (m_ReadOnly)
                    {
                        return s_DefaultSubpartTemplate;
                    }

                    m_SubpartitionTemplate = new SubpartitionTemplateCollection(1);
                }

                return m_SubpartitionTemplate;
            }
        }

        ISubpartitionTemplateCollection IPartitionedHeapTableStorage.SubpartitionTemplate
        {
            get { return SubpartitionTemplate; }
        }

        #endregion

        #region GetPartitions
        internal override IList<IPartition> GetPartitions()
        {
            // Wraps m_Partitions so that callers who only know PartitionedStorage can see it as an
            // IList<IPartition>.
            return new OrderedKeyedCollectionListWrapper<IPartition, IHeapTablePartition>(m_Partitions);
        }
        #endregion
        internal override void MakeReadOnly()
        {
            // The flag is set first so that SubpartitionTemplate stops allocating; it is separate
            // from the private flag that base.MakeReadOnly sets in SegmentStorage.
            m_ReadOnly = true;

            foreach (HeapTablePartition partition in Partitions)
            {
                partition.MakeReadOnly();
            }

            if (m_SubpartitionTemplate != null)
            {
                foreach (Subpartition subPartition in m_SubpartitionTemplate)
                {
                    subPartition.MakeReadOnly();
                }
            }

            base.MakeReadOnly();
        }

    }
}
