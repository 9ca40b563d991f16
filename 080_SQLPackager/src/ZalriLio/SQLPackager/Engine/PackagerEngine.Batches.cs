using System;
using System.Text;
using ZalriLio.Shared.SQL.ExecutionBlock;
using ZalriLio.Shared.Utils;
using ZalriLio.SQLPackager.Engine;

namespace ZalriLio.SQLPackager.Engine
{
    /// <summary>
    /// Options of a packaging run, held by the batch writer; no caller in the tree sets any.
    /// </summary>
    public class PackagerOptions
    {
    }

    public sealed partial class PackagerEngine
    {
        /// <summary>
        /// Hands the batches of the block the writer is building to the writer: block 0 is the
        /// schema block, or the user's script; block 1 is the data block (a script has none). The
        /// script's pieces (statements, and each GO on its own) are joined into one batch up to
        /// each GO. Blank batches are left out.
        /// </summary>
        private void AddFilesFromExecutionBlock(ProgressPercentageTracker tracker, ResourceBatchWriter batchWriter)
        {
            if (_sourceFilename == null)
            {
                ExecutionBlock block = batchWriter.Block == 0 ? _orchestratorExec : _orchestratorData;
                foreach (string batch in new BlockBatchReader(this, block, tracker).NextBlock)
                    if (batch.Trim().Length > 0)
                        batchWriter.AddBatch(batch);
                return;
            }
            if (batchWriter.Block != 0)
                return;

            StringBuilder script = new StringBuilder();
            foreach (string piece in new BlockReader(new ScriptReader(this, _sourceFilename, tracker)).NextBlock)
            {
                if (String.Compare(piece.Trim(), "GO", StringComparison.OrdinalIgnoreCase) != 0)
                    script.Append(piece);
                else if (script.ToString().Trim().Length > 0)
                {
                    batchWriter.AddBatch(script.ToString().Trim());
                    script.Length = 0;
                }
            }
            if (script.ToString().Trim().Length > 0)
                batchWriter.AddBatch(script.ToString().Trim());
        }
    }
}

internal partial class ResourceBatchWriter
{
    PackagerOptions _options;
    int _block;

    internal int Block
    {
        get { return _block; }
    }

    /// <summary>
    /// Starts block 0 (schema) or 1 (data); starting the data block records how many batches the
    /// schema block wrote.
    /// </summary>
    public void StartBuildingExecutionBlock(int block)
    {
        _block = block;
        if (block == 1)
            _packagerEngine.AddProperty(PackagerEngine.PROPERTY_PACKAGESCHEMABATCHCOUNT, Convert.ToString(_batchTotalBatchCount + _currentFileBatchCount));
    }
}
