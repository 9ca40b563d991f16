/*
 * Streams a script file to the packager one line at a time, checking an optional engine for
 * cancellation before each line. It reports read progress to an optional tracker in kilobyte
 * steps. Nothing is read until NextBlock is enumerated, and each enumeration reopens the file from
 * the start.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using ZalriLio.Shared.Utils;
using ZalriLio.SQLPackager.Engine;

class ScriptReader : ICommandBlockSource
{
    private readonly String _sUserScriptFilename;
    private readonly PackagerEngine _packagerEngine;
    private readonly ProgressPercentageTracker _progressTracker;
    private readonly IList<String> _repeatingScripts = new List<String>();

    internal ScriptReader(PackagerEngine packagerEngine, String sourceFilename, ProgressPercentageTracker tracker)
    {
        _packagerEngine = packagerEngine;
        _sUserScriptFilename = sourceFilename;
        _progressTracker = tracker;
    }

    public IEnumerable<string> NextBlock
    {
        get
        {
            // The file stays open only while the iterator runs. It closes when the loop ends, when
            // the cancel exception is thrown, or when the caller disposes the enumerator early.
            using (var reader = File.OpenText(_sUserScriptFilename))
            {
                String sCommand;
                long previousReaderPosition = 0L;
                while ((sCommand = reader.ReadLine()) != null)
                {
                    if (_packagerEngine != null && _packagerEngine.IsCancelled) throw new OperationCancelledException();
                    yield return sCommand;
                    if (_progressTracker != null)
                    {
                        // BaseStream.Position follows the reader's buffered reads rather than the
                        // line just returned, so it moves in jumps. A jump of 4096 bytes gives
                        // 4096 / 1024 = 4 and an increment of 8.
                        long readerPosition = reader.BaseStream.Position;
                        //we want granularity to the KB so we are only concerned with changes of more than 1KB
                        if ((readerPosition - previousReaderPosition) / 1024 > 0)
                        {
                            //as we are using a bytes stream, we need to convert those bytes to the equivalent number of characters.
                            _progressTracker.Increment(2 * (int)((readerPosition - previousReaderPosition) / 1024));
                        }
                        previousReaderPosition = readerPosition;
                    }
                }
            }
        }
    }

    public IList<string> RepeatingCommands
    {
        get { return _repeatingScripts; }
    }
}
