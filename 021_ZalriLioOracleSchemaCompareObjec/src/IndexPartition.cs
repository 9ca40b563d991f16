/*
 * Index partition with a collection of subpartitions, an Unusable flag and in-memory settings.
 * When the partitioning type is Hash, every physical attribute getter overridden here returns null
 * instead of the inherited value. MakeReadOnly freezes each subpartition before the partition
 * itself.
 */
using ZalriLio.Oracle.SchemaCompare.ObjectModel.Interfaces;
using ZalriLio.Oracle.SchemaCompare.ObjectModel.Interfaces.Enums;
using ZalriLio.Shared.Utils.Collections;

namespace ZalriLio.Oracle.SchemaCompare.ObjectModel.DatabaseObjects
{
	internal class IndexPartition : Partition, IIndexPartition
	{
		private readonly PartitioningType m_PartitioningType;
		private readonly SubpartitionCollection<IIndexSubpartition> m_Subpartitions;

		internal IndexPartition(string name, string value, int partNumber, int subPartCount, PartitioningType partitioningType)
			: base(name, value, partNumber)
		{
			m_PartitioningType = partitioningType;
			// subPartCount is handed to the collection's constructor; IOTPartition passes 0.
			m_Subpartitions = new SubpartitionCollection<IIndexSubpartition>(subPartCount);
			// In-memory is turned off, and each in-memory option starts at Default.
			InMemory = false;
			InMemoryDistribute = InMemoryDistribute.Default;
			InMemoryDuplicate = InMemoryDuplicate.Default;
			InMemoryMemCompress = InMemoryMemCompress.Default;
			InMemoryPriority = InMemoryPriority.Default;
		}

		public bool Unusable { get; internal set; }

		public SubpartitionCollection<IIndexSubpartition> Subpartitions
		{
			get { return m_Subpartitions; }
		}
		/// <summary>
		/// Explicit interface member that returns the same collection under the interface type.
		/// </summary>
		IOrderedKeyedCollection<IIndexSubpartition> IIndexPartition.Subpartitions
		{
			get { return Subpartitions; }
		}

		internal override void MakeReadOnly()
		{
			// Each item is cast to Subpartition, so a different implementation would throw; all of
			// them are frozen before the base call.
			foreach (IIndexSubpartition subpartition in Subpartitions)
				((Subpartition) subpartition).MakeReadOnly();

			base.MakeReadOnly();
		}

		public override byte? PctFree
		{
			// For example, a Hash partition reports PctFree as null even if a value was stored,
			// while any other partitioning type returns base.PctFree.
			get { return (m_PartitioningType == PartitioningType.Hash) ? (null) : (base.PctFree); }
		}
		public override byte? PctUsed
		{
			get { return (m_PartitioningType == PartitioningType.Hash) ? (null) : (base.PctUsed); }
		}
		public override byte? IniTrans
		{
			get { return (m_PartitioningType == PartitioningType.Hash) ? (null) : (base.IniTrans); }
		}
		public override decimal? InitialExtent
		{
			get { return (m_PartitioningType == PartitioningType.Hash) ? (null) : (base.InitialExtent); }
		}
		public override decimal? NextExtent
		{
			get { return (m_PartitioningType == PartitioningType.Hash) ? (null) : (base.NextExtent); }
		}
		public override decimal? MinExtents
		{
			get { return (m_PartitioningType == PartitioningType.Hash) ? (null) : (base.MinExtents); }
		}
		public override decimal? MaxExtents
		{
			get { return (m_PartitioningType == PartitioningType.Hash) ? (null) : (base.MaxExtents); }
		}
		public override decimal? FreeLists
		{
			get { return (m_PartitioningType == PartitioningType.Hash) ? (null) : (base.FreeLists); }
		}
		public override decimal? FreelistGroups
		{
			get { return (m_PartitioningType == PartitioningType.Hash) ? (null) : (base.FreelistGroups); }
		}
		/// <summary>
		/// Logging follows the same Hash rule as the storage getters above.
		/// </summary>
		public override bool? Logging
		{
			get { return (m_PartitioningType == PartitioningType.Hash) ? (null) : (base.Logging); }
		}
	}
}
