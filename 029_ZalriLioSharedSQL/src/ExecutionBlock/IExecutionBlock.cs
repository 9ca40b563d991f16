using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace ZalriLio.Shared.SQL.ExecutionBlock
{
    /// <summary>
    /// A script split into batches, read batch by batch or as one stream of text.
    /// </summary>
    public interface IExecutionBlock : IEnumerable<Batch>, IDisposable
    {
        Encoding Encoding { get; }

        /// <summary>
        /// The whole text of the block, in <see cref="Encoding"/>.
        /// </summary>
        Stream GetStream();
    }

    /// <summary>
    /// An execution block that batches are added to, until StopWriting.
    /// </summary>
    public interface IBlockWriter : IExecutionBlock
    {
        void AddBatch(string batch);
        void AddBatch(string batch, bool repeating);
        void AddBatchMarker();
        void AddBatchMarker(bool clearRepeatCommands);
        void StopWriting();
    }
}
