using System;
using System.IO;
using System.Linq;
using ZalriLio.Shared.Utils;

namespace ZalriLio.Shared.SQL.ExecutionBlock
{
    /// <summary>
    /// Carries the failure and the command text that was running, so a handler can choose to skip,
    /// retry or cancel.
    /// </summary>
    public class SkipRetryCancelEventArgs : EventArgs
    {
        private readonly Exception m_Exception;
        private readonly string m_LastCommandText;

        public SkipRetryCancelEventArgs(Exception innerException, string lastCommandText)
        {
            m_LastCommandText = lastCommandText;
            m_Exception = innerException;
        }

        public Exception InnerException
        {
            get { return m_Exception; }
        }

        public string LastCommandText
        {
            get { return m_LastCommandText; }
        }
    }

    /// <summary>
    /// Loads a SQL file into an instance of the <see cref="ExecutionBlock"/> class
    /// </summary>
    public class BlockLoader : ICancellable
    {
        private readonly string m_Path;
        private bool m_Cancel;
        private StatusEventHandler m_StatusEventHandler;

        /// <summary>
        /// Creates a BlockLoader to load an ExecutionBlock from the specified path
        /// </summary>
        /// <param name="path">The path to a SQL file to be loaded</param>
        /// <exception cref="ArgumentNullException">If path is null</exception>
        /// <exception cref="ArgumentException">If path is empty or just whitespace</exception>
        /// <exception cref="ArgumentException">If path contains invalid characters</exception>
        /// <exception cref="ArgumentException">If no file exists at the specified path</exception>
        public BlockLoader(string path)
        {
            // Validation happens here so that Load can assume the path is well formed and the file
            // existed when the loader was built.
            Aver.PathValid(path, false);

            if (!File.Exists(path))
            {
                throw new ArgumentException(@"No file exists at the specified path: " + path);
            }

            m_Path = path;
        }

        /// <summary>The specified path to the file to load</summary>
        public string Path
        {
            get { return m_Path; }
        }

        /// <summary>Performs the load of the SQL file using the instance settings</summary>
        /// <returns>An <see cref="IExecutionBlock"/> containing the content of the SQL file</returns>
        public IExecutionBlock Load()
        {
            ExecutionBlock block = new ExecutionBlock();

            // The length in bytes is the denominator for progress, while Position counts
            // characters, so with multi-byte text the percentage can stay below 100.
            long length = new FileInfo(m_Path).Length;

            string content = File.ReadAllText(m_Path);
            var batches = new ScriptBatchSplitter(content);

            bool first = true;
            foreach (string batch in batches)
            {
                // Progress is reported before each batch and is computed from the end of the
                // previous separator. With a 2000 byte file and position 500 this reports 25.
                if (m_StatusEventHandler != null)
                    m_StatusEventHandler(this, new StatusEventArgs((int)(100 * batches.Position / length)));
                // Cancellation is checked only between batches and throws rather than returning a
                // partial block.
                if (m_Cancel)
                    throw new OperationCancelledException();

                // Markers go only between batches, so n batches produce n-1 markers and none at
                // either end.
                if (!first)
                {
                    block.AddBatchMarker();
                }
                block.AddBatch(batch);
                first = false;
            }

            // Writing must be closed before the block is handed out; the return happens only after
            // this call.
            block.StopWriting();

            return block;
        }

        /// <summary>
        /// Same splitting as Load but with no progress or cancellation, and with no file access.
        /// </summary>
        public static IExecutionBlock LoadFromString(string script)
        {
            var block = new ExecutionBlock();

            var batches = new ScriptBatchSplitter(script);

            bool first = true;
            foreach (string batch in batches)
            {
                if (!first)
                {
                    block.AddBatchMarker();
                }
                block.AddBatch(batch);
                first = false;
            }

            block.StopWriting();

            return block;
        }

        /// <summary>Register for notifications on the status of the current load</summary>
        public StatusEventHandler Status
        {
            get { return m_StatusEventHandler; }
            set { m_StatusEventHandler = value; }
        }

        /// <summary>Complies with <see cref="ICancellable.CancelOperation"/></summary>
        public void CancelOperation()
        {
            // The flag is only read inside Load's batch loop, so a call made before or after a
            // load has no visible effect until the next batch is read.
            m_Cancel = true;
        }
    }
}
