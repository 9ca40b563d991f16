using System.Collections.Generic;

namespace ZalriLio.DalbeBex.Engine.Model
{
    /// <summary>
    /// An object whose data compression is set per partition (a table, or its heap).
    /// </summary>
    public interface ICompressionPartition : IDatabaseObject
    {
        /// <summary>
        /// The compression of each partition by partition number; null while none was read.
        /// </summary>
        DataCompressionPartitions DataCompressionPartitionsInternal { get; set; }

        /// <summary>
        /// The compression of each partition, or partition 1 uncompressed when none was read.
        /// </summary>
        IDictionary<int, DataCompression> DataCompressionPartitions { get; }

        bool IsPartitioned { get; }
    }
}
