/*
 * Abstract base for partitioned segment storage. It records the partitioning and subpartitioning
 * types and the column lists they use, plus table-level compression and range-interval settings.
 * Derived classes supply their partitions as IPartition items through GetPartitions. MakeReadOnly
 * replaces both column lists with read-only wrappers before the segment storage below is frozen.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using ZalriLio.Oracle.SchemaCompare.ObjectModel.Interfaces;
using ZalriLio.Oracle.SchemaCompare.ObjectModel.Interfaces.Enums;

namespace ZalriLio.Oracle.SchemaCompare.ObjectModel.DatabaseObjects
{
    public abstract class PartitionedStorage : SegmentStorage, IPartitionedStorage
    {
        #region PartitioningType

        public PartitioningType PartitioningType { get; }
        #endregion

        #region SubpartitioningType

        public PartitioningType SubpartitioningType { get; }
        #endregion

        #region PartitionFields

        #region PartitionFields Implementation

        /// <summary>
        /// Starts as an empty mutable list; the private setter exists so MakeReadOnly can swap in a
        /// ReadOnlyCollection.
        /// </summary>
        public IList<string> PartitionFields { get; private set; } = new List<string>();

        #endregion

        #endregion

        #region SubpartitionFields

        #region SubpartitionFields Implementation

        public IList<string> SubpartitionFields { get; private set; } = new List<string>();

        #endregion

        #endregion

        #region GetPartitions

        #region GetPartitions Implementation

        internal abstract IList<IPartition> GetPartitions();

        #endregion

        #endregion

        #region Ctor

        internal PartitionedStorage(PartitioningType partType, PartitioningType subPartType)
        {
            PartitioningType = partType;
            SubpartitioningType = subPartType;
        }

        #endregion

        #region MakeReadOnly

        internal override void MakeReadOnly()
        {
            // After this, adding to either list throws NotSupportedException, so all fields must
            // be added before freezing.
            PartitionFields = new ReadOnlyCollection<string>(PartitionFields);
            SubpartitionFields = new ReadOnlyCollection<string>(SubpartitionFields);

            base.MakeReadOnly();
        }
        #endregion

        #region CompressionLevel
        public CompressionLevel CompressionLevel
        {
            get; set;
        }
        #endregion
        #region RangeIntervalExpression
        public string RangeIntervalExpression
        {
            get; set;
        }
        #endregion
        #region RangeTableSpaces
        /// <summary>
        /// Unlike the field lists, it starts as null and MakeReadOnly does not wrap it.
        /// </summary>
        public IList<string> RangeTableSpaces
        {
            get; set;
        }
        #endregion
    }
}
