/*
 * Non-partitioned index segment storage that starts with IniTrans 2 and no compression; its
 * compression level can be changed later.
 */
using ZalriLio.Oracle.SchemaCompare.ObjectModel.Interfaces;
using ZalriLio.Oracle.SchemaCompare.ObjectModel.Interfaces.Enums;

namespace ZalriLio.Oracle.SchemaCompare.ObjectModel.DatabaseObjects
{
	internal sealed class IndexStorage : SegmentStorage, IIndexStorage, ICompression
	{
		public IndexStorage()
		{
			IniTrans = 2;
			CompressionLevel = CompressionLevel.NoCompress;
		}
		public CompressionLevel CompressionLevel { get; set; }
	}
}
