/*
 * Adds helper methods over execution blocks. When the object is an ExecutionBlock, they use that
 * class's own indexed access and count. For any other sequence of batches, they fall back to LINQ
 * enumeration. GetString reads the whole block's stream as text using the block's encoding.
 */
using System.IO;
using System.Linq;
using System;
using System.Collections.Generic;

namespace ZalriLio.Shared.SQL.ExecutionBlock
{
    public static class ExecutionBlockExtensions
    {
        [Obsolete("Please call GetStream() instead - we don't guarantee a file-backed stream", false)]
        public static Stream GetFileStream(this IExecutionBlock executionBlock)
        {
            return executionBlock.GetStream();
        }

        [Obsolete("Please call ElementAt instead. Don't worry about the long/int issue since if there are over 2 billion batches we'll have already run out of memory.", false)]
        public static Batch GetBatch(this IExecutionBlock executionBlock, long index)
        {
            return executionBlock.ElementAt((int) index);
        }

        /// <summary>
        /// Because of the cast test, an ExecutionBlock answers through GetBatch without walking the
        /// sequence, while other sequences are enumerated up to the index by LINQ.
        /// </summary>
        public static Batch ElementAt(this IEnumerable<Batch> executionBlock, int index)
        {
            var jitExecutionBlock = executionBlock as ExecutionBlock;
            if (jitExecutionBlock == null)
                return Enumerable.ElementAt(executionBlock, index);
            return jitExecutionBlock.GetBatch(index);
        }

        /// <summary>
        /// Uses ExecutionBlock's Count property when available; otherwise counts by enumerating
        /// every batch.
        /// </summary>
        public static int Count(this IEnumerable<Batch> enumerableExecutionBlock)
        {
            var executionBlock = enumerableExecutionBlock as ExecutionBlock;
            if (executionBlock == null)
                return Enumerable.Count(enumerableExecutionBlock);
            return executionBlock.Count;
        }

        public static string GetString(this IExecutionBlock executionBlock)
        {
            // An ExecutionBlock can ask for null instead of its text; other IExecutionBlock
            // implementations always have their stream read.
            if (MustReturnNullForLegacyCompatibility(executionBlock))
                return null;

            using (var stream = executionBlock.GetStream())
            {
                // Decodes with the block's own Encoding property.
                using (var reader = new StreamReader(stream, executionBlock.Encoding))
                {
                    string contents = reader.ReadToEnd();
                    reader.Close();
                    stream.Close();
                    return contents;
                }
            }
        }

        private static bool MustReturnNullForLegacyCompatibility(IExecutionBlock executionBlock)
        {
            var block = executionBlock as ExecutionBlock;
            return block != null && block.MustReturnNullForLegacyCompatibility();
        }
    }
}
