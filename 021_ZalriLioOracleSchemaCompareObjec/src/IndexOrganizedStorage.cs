/*
 * Storage that wraps an index storage together with overflow and mapping settings; its
 * partitioning type is read from the wrapped storage when that storage is partitioned.
 */
using ZalriLio.Oracle.SchemaCompare.ObjectModel.Interfaces;

namespace ZalriLio.Oracle.SchemaCompare.ObjectModel.DatabaseObjects
{
	internal sealed class IndexOrganizedStorage : StorageBase, IIOTStorage
	{
		public IIndexStorage IndexStorage { get; internal set; }

		public PartitioningType PartitioningType
		{
			// A null or non-partitioned IndexStorage gives PartitioningType.None.
			get { return (IndexStorage as PartitionedStorage) == null ? PartitioningType.None : (IndexStorage as PartitionedStorage).PartitioningType; }
		}

		public bool MappingTable { get; internal set; }

		public byte PctThreshold { get; internal set; }

		public ISegmentStorage OverflowStorage { get; internal set; }

		public string OverflowColumn { get; internal set; }

		internal override void MakeReadOnly()
		{
			// The overflow storage is frozen before the base when it exists, and skipped when it
			// does not.
			if(OverflowStorage != null)
			((StorageBase) OverflowStorage).MakeReadOnly();
			
			base.MakeReadOnly();
		}
	}
}
