/*
 * Index subpartition that records whether it is global and whether it is unusable.
 */
using ZalriLio.Oracle.SchemaCompare.ObjectModel.Interfaces;
using ZalriLio.Oracle.SchemaCompare.ObjectModel.Interfaces.Enums;
using ZalriLio.Oracle.SchemaCompare.ObjectModel.Interfaces.Storage;

namespace ZalriLio.Oracle.SchemaCompare.ObjectModel.DatabaseObjects
{
	internal class IndexSubpartition : Subpartition, IIndexSubpartition
	{
		/// <summary>
		/// The value reaches the base only for global subpartitions; a local subpartition passes
		/// null.
		/// </summary>
		public IndexSubpartition(string name, string value, int subPartNumber, PartitionIndexing partitionIndexing, IInMemory im, bool isGlobal)
			: base(name, isGlobal ? value : null, subPartNumber, partitionIndexing, im)
		{
			Global = isGlobal;
			// When no IInMemory source is given, in-memory is turned off and each in-memory option
			// is set to Default.
			if (im == null)
			{
				InMemory = false;
				InMemoryDistribute = InMemoryDistribute.Default;
				InMemoryDuplicate = InMemoryDuplicate.Default;
				InMemoryMemCompress = InMemoryMemCompress.Default;
				InMemoryPriority = InMemoryPriority.Default;
			}
		}

		public bool Global { get; set; }

		public bool Unusable { get; set; }
	}
}
