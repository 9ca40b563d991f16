using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace ZalriLio.Shared.SQL.ExecutionBlock
{
    /// <summary>Splits a script into the various batches needed for execution
    /// with all supported delimeters (see <see cref="SqlBlockParser.BlockType"/>)</summary>
    internal sealed class ScriptBatchSplitter : IEnumerable<string>
    {
        /// <summary>
        /// Position is a character offset into this script and only moves forward while enumeration
        /// proceeds.
        /// </summary>
        private readonly string m_Script;
        private int m_EndOfPreviousBatch;
        private readonly SqlBlockParser m_BlockParser;

        public ScriptBatchSplitter(string script)
        {
            m_Script = script;
            m_BlockParser = new SqlBlockParser(script);
        }

        /// <summary>
        /// Becomes the index just past the last separator consumed, or the script length after the
        /// tail is read.
        /// </summary>
        public int Position
        {
            get { return m_EndOfPreviousBatch; }
        }

        /// <summary>
        /// The splitter keeps its position in fields, so it should be enumerated only once; a
        /// second pass starts from a stale offset.
        /// </summary>
        public IEnumerator<string> GetEnumerator()
        {
            // We want to yield a batch whenever we find a batch separator.
            // However, the only place we can actually get the batch text is
            // when we find the separator. So we need a one-step buffer, and
            // we have to yield the tail once we've processed the separators.

            var batches = m_BlockParser
                .Where(b => b.TypeOfBlock == SqlBlockParser.BlockType.BatchDelimiter)
                .Select(b => new
                                 {
                                     BatchSeparator = b,
                                     currentBatch = ConsumeBatchToSeparator(b.StartPos, b.Length)
                                 })
                .Where(b => !string.IsNullOrEmpty(b.currentBatch))
                .Select(b => b.currentBatch);

            foreach (string batch in batches)
            {
                yield return batch;
            }

            // Text after the last separator is returned as a final batch; a script with no
            // separator at all is returned whole here.
            if (m_EndOfPreviousBatch < m_Script.Length)
            {
                string tail = ConsumeBatchToSeparator(m_Script.Length, 0);
                if (!string.IsNullOrEmpty(tail))
                {
                    yield return tail;
                }
            }
        }

        /// <summary>
        /// Returns the trimmed text from the previous end up to the separator start, then moves
        /// past the separator so its text is excluded from both neighbours.
        /// </summary>
        private string ConsumeBatchToSeparator(int batchSeparatorStart, int batchSeparatorLength)
        {
            string batch = GetBatchUpToIndex(batchSeparatorStart);
            m_EndOfPreviousBatch = batchSeparatorStart + batchSeparatorLength;
            return batch;
        }

        private string GetBatchUpToIndex(int endOfBatchIndex)
        {
            string batch = m_Script.Substring(m_EndOfPreviousBatch, endOfBatchIndex - m_EndOfPreviousBatch).Trim();
            return batch;
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }
}
