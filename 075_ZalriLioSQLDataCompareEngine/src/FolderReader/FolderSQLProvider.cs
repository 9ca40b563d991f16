using System.Collections.Generic;
using System.Data;
using System.IO;
using ZalriLio.DalbeBex.Engine;
using ZalriLio.SQLDataCompare.Engine.SQLProvider;
using ZalriLio.Shared.Utils;
using ZalriLio.SQLDataCompare.Engine.FolderReader.ScriptIndex;
using System.Linq;
using System;

namespace ZalriLio.SQLDataCompare.Engine.FolderReader
{
    /// <summary>
    /// This class implements a provider for reading SQL scripts for SQL Data Compare.
    /// </summary>
    internal sealed class FolderSQLProvider : ISQLProvider
    {
        // The database to be read from.
        private readonly IDatabase m_Database;
        private bool m_Disposed;

        // Path to the folder containing the sql scripts.
        private readonly string m_Path;

        // Structure of files in the script folder readin on construction
        private readonly FolderStructure m_FolderStructure;

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="db">Database.</param>
        internal FolderSQLProvider(IDatabase db)
        {
            m_Database = db;
            // Set the path
            m_Path = db.ScriptFolderPath;
            // The folder layout is read once, here. Files added or removed afterwards are not seen
            // by this provider.
            m_FolderStructure = new FolderStructure(m_Database, ((Database)m_Database).DbInfo, m_Path, false);
        }

        internal string Path
        {
            get { return m_Path; }
        }

        /// <summary>
        /// Close.
        /// </summary>
        public void Close()
        {
        }

        /// <summary>
        /// Dispose.
        /// </summary>
        public void Dispose()
        {
            // Nothing is released here. The flag only makes repeated calls do nothing, and this
            // class has no finalizer.
            if (!m_Disposed)
            {
                m_Disposed = true;
                GC.SuppressFinalize(this);
            }
        }

        public FolderStructure FolderStructure
        {
            get { return m_FolderStructure; }
        }

        public IDatabase Database
        {
            get { return m_Database; }
        }

        /// <summary>
        /// A script folder has no connection, so it always reports Open and is never a live server
        /// or a backup.
        /// </summary>
        public ConnectionState State
        {
            get { return ConnectionState.Open; }
        }

        public bool IsLiveServer
        {
            get { return false; }
        }

        public bool IsScript
        {
            get { return true; }
        }

        public bool IsBackup
        {
            get { return false; }
        }

        /// <summary>
        /// Count the number of rows in the tables given.
        /// </summary>
        /// <param name="tableNames">List of tables</param>
        /// <param name="session">Current comparison session</param>
        /// <returns>Count</returns>
        public int GetRecordCount(List<ViewTableSuperClass> tableNames, ComparisonSession session)
        {
            ZalriLio.DalbeBex.Engine.Aver.ArgumentNotNull(tableNames, "tableNames");

            // The count comes from each table's meta file, not from parsing the data scripts. An
            // empty list gives 0.
            return tableNames.Sum(vtsc => ScriptFileIndex.ReadCountFromFile(m_FolderStructure.GetMetaFileNameForTable(vtsc.Owner, vtsc.Name)));
        }

        /// <summary>
        /// Create a new table reader
        /// </summary>
        /// <param name="cs">Current session</param>
        /// <param name="binaryNewDataTypes">Binary data types</param>
        /// <param name="mapping">Mapping of columns</param>
        /// <param name="runOnTwo">Running to two records</param>
        /// <param name="options">Options</param>
        /// <returns>Table reader object</returns>
        public ITableReader GetTableReader(ComparisonSession cs, bool binaryNewDataTypes, TableMapping mapping, ComparisonOptions options, bool runOnTwo)
        {
            // The session and binaryNewDataTypes parameters are not used when reading from a
            // folder.
            return new FolderTableReader(m_Database, m_FolderStructure, mapping, options, runOnTwo);
        }

        /// <summary>
        /// Gets the file infos corresponding to all of the files that will be read for a particular table.
        /// </summary>
        public IList<FileInfo> GetFileInfos(ViewTableSuperClass table)
        {
            return m_FolderStructure.DataFilesForTable(table.Owner, table.Name);
        }
    }
}
