/*
 * Wraps an engine SQL generation result as a deployment result. The script's lines are exposed
 * through DeploymentScriptWrapper, whose adapter reads each line from the execution block on
 * demand. SaveScript streams those lines to a file. Warnings are projected to Warning objects
 * lazily. Disposing the SyncScript disposes the wrapper, which in turn disposes the execution
 * block, and then the file operations.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using ZalriLio.Compare.CommonUI.Shared.Model;
using ZalriLio.Compare.CommonUI.Shared.Model.Syncronization;
using ZalriLio.Shared.ComparisonInterfaces.Deployment;
using ZalriLio.SqlServer.SharedGUI.Model.Syncronization;

namespace ZalriLio.SqlServer.SharedGUI.Model
{
    public class SyncScript : IDeploymentResult
    {
        /// <summary>
        /// Kept only as the source of warnings; the script lines are read through DeploymentScript.
        /// </summary>
        private readonly ZalriLio.DalbeBex.Engine.SqlGenerationResult m_SqlServerSynchronizationScript;

        /// <summary>
        /// Starts empty, and nothing in this class adds to it.
        /// </summary>
        public List<ISyncAction> SyncActions { get; } = new List<ISyncAction>();

        public SyncScript(ZalriLio.DalbeBex.Engine.SqlGenerationResult sqlServerSynchronizationScript,
            IFileOperations fileOperations)
        {
            m_SqlServerSynchronizationScript = sqlServerSynchronizationScript;
            FileOperations = fileOperations;
            DeploymentScript = new DeploymentScriptWrapper(sqlServerSynchronizationScript);
        }

        /// <summary>
        /// FileMode.Create truncates an existing file. The writer is flushed and closed only when
        /// the using blocks end. Each line is written with one line break.
        /// </summary>
        public void SaveScript(FileInfo file, Encoding encoding)
        {
            using (FileStream fileStream = file.Open(FileMode.Create))
            using (StreamWriter writer = new StreamWriter(fileStream, encoding))
            {
                foreach (string line in DeploymentScript.Lines)
                {
                    // Trimming a trailing carriage return stops WriteLine from doubling it: a line
                    // "GO\r" is written as "GO" plus the writer's newline, not "GO\r" plus the
                    // newline.
                    writer.WriteLine(line.TrimEnd('\r'));
                }
            }
        }

        /// <summary>
        /// A new Warning is created for each engine warning every time this is enumerated, so
        /// separate enumerations give separate instances.
        /// </summary>
        public IEnumerable<IWarning> UnFilteredWarnings => m_SqlServerSynchronizationScript.Warnings.Select(
            warning => new Warning(warning));

        public IFileOperations FileOperations { get; }

        public IDeploymentScript DeploymentScript { get; }

        /// <summary>
        /// The null-conditional calls let Dispose run even when either dependency is null.
        /// </summary>
        public void Dispose()
        {
            DeploymentScript?.Dispose();
            FileOperations?.Dispose();
        }
    }

    /// <summary>
    /// Adapts the engine's execution block to IDeploymentScript, exposing its lines as an indexable
    /// sequence of strings.
    /// </summary>
    public class DeploymentScriptWrapper : IDeploymentScript
    {
        private readonly ExecutionBlockAdapter m_Lines;

        public DeploymentScriptWrapper(ZalriLio.DalbeBex.Engine.SqlGenerationResult sqlServerSynchronizationScript)
        {
            ExecutionBlock = sqlServerSynchronizationScript.ExecutionBlock;

            m_Lines = new ExecutionBlockAdapter(ExecutionBlock);
        }

        public ZalriLio.Shared.SQL.ExecutionBlock.ExecutionBlock ExecutionBlock { get; }

        public Utils.IIndexable<string> Lines => m_Lines;

        public void Dispose()
        {
            m_Lines.Dispose();
        }

        /// <summary>
        /// Indexes lines with a long. Each read goes to the execution block, so no lines are cached
        /// here.
        /// </summary>
        private class ExecutionBlockAdapter : Utils.IIndexable<string>
        {
            private readonly ZalriLio.Shared.SQL.ExecutionBlock.ExecutionBlock m_ExecutionBlock;

            public ExecutionBlockAdapter(ZalriLio.Shared.SQL.ExecutionBlock.ExecutionBlock executionBlock)
            {
                m_ExecutionBlock = executionBlock;
            }

            public void Dispose()
            {
                m_ExecutionBlock.Dispose();
            }

            public IEnumerator<string> GetEnumerator()
            {
                // LineCount is read again on every iteration, and each line is fetched through the
                // indexer.
                for (long i = 0; i < m_ExecutionBlock.LineCount; i++)
                {
                    yield return this[i];
                }
            }

            System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
            {
                return GetEnumerator();
            }

            public long Count => m_ExecutionBlock.LineCount;

            public string this[long index] => m_ExecutionBlock.GetLine(index).Contents;
        }
    }
}
