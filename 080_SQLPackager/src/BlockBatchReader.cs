/*
 * Hands an execution block's batches to a consumer one at a time as a lazy sequence. Before each
 * batch it checks the engine's cancel flag, collects non-empty repeating batches into
 * RepeatingCommands, and advances a progress tracker by whole kilobytes estimated from the batch
 * position. Engine and tracker may be null, which skips those steps.
 */
using System;
using System.Collections.Generic;
using ZalriLio.Shared.SQL.ExecutionBlock;
using ZalriLio.Shared.Utils;
using ZalriLio.SQLPackager.Engine;

class BlockBatchReader : ICommandBlockSource
{
    private int _currentBatch;
    private readonly ExecutionBlock _executionBlock;
    private readonly ProgressPercentageTracker _tracker;
    private readonly int _fileLength;
    private readonly PackagerEngine _packagerEngine;
    /// <summary>
    /// Filled while NextBlock is enumerated, so it only holds the repeating batches the consumer
    /// has reached.
    /// </summary>
    private readonly IList<string> _repeatingCommands = new List<string>();
    internal BlockBatchReader(PackagerEngine packagerEngine, ExecutionBlock executionBlock, ProgressPercentageTracker tracker)
    {
        _packagerEngine = packagerEngine;
        _executionBlock = executionBlock;
        _tracker = tracker;
        _fileLength = (int) _executionBlock.GetFileStream().Length;
    }
    private int FileLength
    {
        get { return _fileLength; }
    }
    public IList<string> RepeatingCommands
    {
        get { return _repeatingCommands; }
    }
    public IEnumerable<string> NextBlock
    {
        get
        {
            long lastProgress = _executionBlock.GetFileStream().Position;
            // _currentBatch is a field and grows only when the consumer asks for the next item, so
            // a new enumeration resumes at the last batch handed out, not at zero.
            while (_currentBatch < _executionBlock.BatchCount)
            {
                Batch batch = _executionBlock.GetBatch(_currentBatch);
                if (_packagerEngine != null && _packagerEngine.IsCancelled)
                    throw new OperationCancelledException();
                string contents = batch.Contents;
                if (batch.Repeating && !String.IsNullOrEmpty(contents))
                    _repeatingCommands.Add(contents);
                if (_tracker != null)
                {
                    // Estimated byte position from the batch fraction: batch 5 of 10 in a
                    // 30720-byte file gives 15360, which the division by 3 turns into 5120.
                    long newProgress = ((long) ((_currentBatch/(double) _executionBlock.BatchCount)*FileLength))/3;
                    // Only whole kilobytes are reported. lastProgress moves on by the reported
                    // kilobytes only, so any part of a kilobyte left over carries to the next batch.
                    int kilobytes = (int) (newProgress - lastProgress)/1024;
                    if (kilobytes > 0)
                    {
                        _tracker.Increment(kilobytes);
                        lastProgress += kilobytes*1024L;
                    }
                    else if (newProgress < lastProgress)
                        lastProgress = newProgress;
                }
                yield return contents;
                _currentBatch++;
            }
        }
    }
}
