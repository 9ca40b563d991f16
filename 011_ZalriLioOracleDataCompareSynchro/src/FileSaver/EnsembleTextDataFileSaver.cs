/*
 * Combines several text savers and, for each table, chooses one of them to do the writing. When a
 * table's directory is prepared, every saver works out its directory and file path, and the first
 * saver whose file already exists is chosen; otherwise the last saver is chosen. All later calls
 * for the header, rows, footer, extension, cancellation and status go to the chosen saver, so
 * EnsureDirectoryExists must run before any of them.
 */
using System.Collections.Generic;
using System.Linq;
using System.IO;
using ZalriLio.Legacy.ProgressTasks;
using ZalriLio.Oracle.Common.DataSources;
using ZalriLio.Oracle.DataCompare.Results;

namespace ZalriLio.Oracle.DataCompare.Synchronization.FileSaver
{
    public class EnsembleTextDataFileSaver : TextDataFileSaver, ICancellable
    {
        private readonly string m_TransientPath;
        private readonly IEnumerable<TextDataFileSaver> m_DataFileSavers;
        private TextDataFileSaver m_DataFileSaver;

        public EnsembleTextDataFileSaver(params TextDataFileSaver[] dataFileSavers)
        {
            m_DataFileSavers = dataFileSavers;
        }

        public EnsembleTextDataFileSaver(string transientPath, params TextDataFileSaver[] dataFileSavers)
            : this(dataFileSavers)
        {
            m_TransientPath = transientPath;
        }

        protected internal override string EnsureDirectoryExists(IScriptsFolderDataSource dataSource, TableComparisonResult tableComparisonResult)
        {
            // When a transient path is given, every saver's file is looked up under that directory
            // rather than under the directory the saver prepared. The returned directory is still
            // the saver's own.
            var overridePath = m_TransientPath == null ? null : DirectoryPath(m_TransientPath, tableComparisonResult);

            // EnsureDirectoryExists runs on every saver, not only on the one that gets chosen.
            var savers = m_DataFileSavers
                .Select(x => (x, x.EnsureDirectoryExists(dataSource, tableComparisonResult)))
                .Select(x => (x.Item1, x.Item2, x.Item1.FilePath(tableComparisonResult, overridePath ?? x.Item2)))
                .ToArray();

            var saverPair = savers.FirstOrDefault(x => File.Exists(x.Item3));
            // With no saver given, both lookups yield the default tuple, so the chosen saver and
            // the returned directory are null.
            if (saverPair.Item1 == null) saverPair = savers.LastOrDefault();

            m_DataFileSaver = saverPair.Item1;
            return saverPair.Item2;
        }

        protected internal override string GetTargetRow(RowComparisonResult row)
        {
            return m_DataFileSaver.GetTargetRow(row);
        }

        protected internal override string GetSourceRow(RowComparisonResult row)
        {
            return m_DataFileSaver.GetSourceRow(row);
        }

        protected internal override string GetHeader(IEnumerable<string> columnNames)
        {
            return m_DataFileSaver.GetHeader(columnNames);
        }

        protected internal override string GetFooter()
        {
            return m_DataFileSaver.GetFooter();
        }

        /// <summary>
        /// This reads the chosen saver, so it depends on EnsureDirectoryExists having run first.
        /// </summary>
        internal override string FileExtension => m_DataFileSaver.FileExtension;

        /// <summary>
        /// If no saver has been chosen yet, or the chosen one is not ICancellable, cancellation
        /// does nothing and Status reads null.
        /// </summary>
        public void CancelOperation()
        {
            (m_DataFileSaver as ICancellable)?.CancelOperation();
        }

        public StatusEventHandler Status
        {
            get => (m_DataFileSaver as ICancellable)?.Status;
            set
            {
                if (m_DataFileSaver is ICancellable cancellable)
                    cancellable.Status = value;
            }
        }
    }
}
