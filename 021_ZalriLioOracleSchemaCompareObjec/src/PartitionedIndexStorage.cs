/*
 * Partitioned index storage with a Global flag and a collection of index partitions. The
 * collection is exposed typed, through the interface, and as an IPartition list for the base
 * class. MakeReadOnly freezes each partition before the base.
 */
using System.Collections.Generic;
using ZalriLio.Oracle.SchemaCompare.ObjectModel.Interfaces;
using ZalriLio.Shared.Utils.Collections;

namespace ZalriLio.Oracle.SchemaCompare.ObjectModel.DatabaseObjects
{
	internal sealed class PartitionedIndexStorage : PartitionedStorage, IPartitionedIndexStorage, ICompression
	{
		private readonly bool m_Global;
		private readonly PartitionCollection<IIndexPartition> m_Partitions;

		internal PartitionedIndexStorage(PartitioningType partType, PartitioningType subPartType, int partCount, bool global)
			: base(partType, subPartType)
		{
			// The partition collection starts empty, whatever partCount is passed.
			m_Partitions = new PartitionCollection<IIndexPartition>();
			m_Global = global;
		}

		public bool Global
		{
			get { return m_Global; }
		}

		public PartitionCollection<IIndexPartition> Partitions
		{
			get { return m_Partitions; }
		}

		IOrderedKeyedCollection<IIndexPartition> IPartitionedIndexStorage.Partitions
		{
			get { return Partitions; }
		}

		internal override IList<IPartition> GetPartitions()
		{			
			// Each call creates a new wrapper that presents m_Partitions as a list of IPartition.
			return new OrderedKeyedCollectionListWrapper<IPartition, IIndexPartition>(m_Partitions);
		}

		internal override void MakeReadOnly()
		{
			// Each partition is cast to IndexPartition, which includes IOTPartition; any other
			// IIndexPartition would throw.
			foreach (IIndexPartition partition in Partitions)
				((IndexPartition) partition).MakeReadOnly();

			base.MakeReadOnly();
		}
	}
}
