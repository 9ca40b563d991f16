/*
 * Heap-table storage: segment storage plus a compression level, which the constructor sets to
 * NoCompress.
 */
using ZalriLio.Oracle.SchemaCompare.ObjectModel.Interfaces;
using ZalriLio.Oracle.SchemaCompare.ObjectModel.Interfaces.Enums;

namespace ZalriLio.Oracle.SchemaCompare.ObjectModel.DatabaseObjects
{
    internal class TableStorage : SegmentStorage, IHeapTableStorage
    {
        public TableStorage()
        {
            CompressionLevel = CompressionLevel.NoCompress;
        }

        public CompressionLevel CompressionLevel { get; set; }
    }
}
