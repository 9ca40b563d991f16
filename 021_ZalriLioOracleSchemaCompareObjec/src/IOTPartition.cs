/*
 * Index partition created with zero subpartitions that also carries an overflow storage.
 */
using ZalriLio.Oracle.SchemaCompare.ObjectModel.Interfaces;

namespace ZalriLio.Oracle.SchemaCompare.ObjectModel.DatabaseObjects
{
	internal sealed class IOTPartition : IndexPartition, IIOTPartition
	{
		internal IOTPartition(string name, string value, int partNumber, PartitioningType partitioningType)
			: base(name, value, partNumber, 0, partitioningType)
		{
		}

		public ISegmentStorage OverflowStorage { get; internal set; }

		/// <summary>
		/// The overflow storage, when there is one, is frozen before the base partition.
		/// </summary>
		internal override void MakeReadOnly()
		{
			// The cast requires the overflow storage to derive from StorageBase; any other
			// ISegmentStorage throws InvalidCastException.
			if (OverflowStorage != null) ((StorageBase) OverflowStorage).MakeReadOnly();
			
			base.MakeReadOnly();
		}
	}
}
