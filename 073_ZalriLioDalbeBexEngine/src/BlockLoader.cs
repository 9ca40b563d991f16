/*
 * Splits a script file or string with ScriptBatchSplitter and adds each piece to a new
 * ExecutionBlock, inserting a batch marker between consecutive pieces but none before the first or
 * after the last. Load reports progress and can be cancelled between pieces; LoadFromString does
 * neither. StopWriting is called before the block is returned.
 */
using ZalriLio.Shared.SQL.ExecutionBlock;
using System;
using System.IO;

namespace ZalriLio.DalbeBex.Engine
{
    public class BlockLoader {
        bool m_Cancel;

        public BlockLoader(string path) {
            if (path == null) {
                throw new ArgumentNullException("path");
            }
            // The file is only checked here; it is read again when Load runs.
            if (!File.Exists(path)) {
                throw new ArgumentException("No file exists at the specified path: " + path);
            }

            Path = path;
        }

        public string Path { get; }

        public IExecutionBlock Load() {
            var executionBlock = new ExecutionBlock();
            long filelength = new FileInfo(Path).Length;
            
            // The whole file is read into memory before splitting.
            var splitter = new ScriptBatchSplitter(File.ReadAllText(Path));
            bool first = true;
            foreach (var text in splitter) {
                // Progress is the splitter position divided by the file length in bytes, times
                // 100.
                UpdateStatus("", (int)(100 * splitter.Position / filelength));
                // Checked before each piece is added, so a cancel leaves the partly built block
                // unreturned.
                if (m_Cancel) {
                    throw new OperationCanceledException();
                }
                if (!first) {
                    executionBlock.AddBatchMarker();
                }
                executionBlock.AddBatch(text);
                first = false;
            }
            executionBlock.StopWriting();
            return executionBlock;
        }

        protected virtual void UpdateStatus(string message, int progress) {}

        public static IExecutionBlock LoadFromString(string script)
        {
            var executionBlock = new ExecutionBlock();

            var splitter = new ScriptBatchSplitter(script);
            bool first = true;
            foreach (var text in splitter) {
                if (!first) {
                    executionBlock.AddBatchMarker();
                }
                executionBlock.AddBatch(text);
                first = false;
            }
            executionBlock.StopWriting();
            return executionBlock;
        }

        public void CancelOperation() {
            m_Cancel = true;
        }
    }
}
