using System;
using System.Collections.Generic;
using System.Linq;
using ZalriLio.Shared.ComparisonInterfaces.Deployment;
using ZalriLio.Legacy.ProgressTasks;
using ZalriLio.DalbeBex.Engine;
using ZalriLio.DalbeBex.Engine.ReadFromFolder;
using ZalriLio.DalbeBex.Engine.Model.DatabaseObjects.Meta;
using ZalriLio.SQLDataCompare.Engine.ResultsStore;
using ExecutionBlock = ZalriLio.Shared.SQL.ExecutionBlock.ExecutionBlock;
using SQLVersion = ZalriLio.Shared.SQL.Server.SQLVersion;

namespace ZalriLio.SQLDataCompare.Engine
{
    // Inside the namespace, so it wins over the global resources class Messages.
    using Messages = ZalriLio.DalbeBex.Engine.Messages;

    /// <summary>
    /// Writes the synchronization script of a comparison session into an execution block (the
    /// IWriter the SqlWriter steps write to) and runs it on the target.
    /// </summary>
    internal class SqlProvider : IWriter
    {
        private EngineDataCompareOptions m_Options;
        private ExecutionBlock m_Block;
        private IDatabase m_Database;
        private Messages m_Messages = new Messages();
        private Messages m_Warnings = new Messages();
        private IDeploymentMessage m_LastMessage;
        private readonly HashSet<string> m_InexactTables = new HashSet<string>();
        private readonly List<ExternalSQL> m_PreSQL = new List<ExternalSQL>();
        private readonly List<ExternalSQL> m_PostSQL = new List<ExternalSQL>();
        private SortedDictionary<string, ScriptSynchronizationAction> m_Actions = new SortedDictionary<string, ScriptSynchronizationAction>();

        public SqlProvider(EngineDataCompareOptions options)
        {
            m_Options = options;
        }

        public int MaxByteSizeOfTransactions { get; set; }

        /// <summary>The block the last GetMigrationSQL wrote, also when it failed part way.</summary>
        public ExecutionBlock Block => m_Block;

        /// <summary>
        /// Header, constraints off, deletes (reverse dependency order), updates and inserts
        /// (dependency order), constraints on, trailer. runOnTwo: the script changes database two.
        /// </summary>
        public ExecutionBlock GetMigrationSQL(ComparisonSession session, SelectionDelegate select, bool runOnTwo)
        {
            m_Messages = new Messages();
            m_Warnings = new Messages();
            m_Actions = new SortedDictionary<string, ScriptSynchronizationAction>();
            ResetInexactTables();
            m_Database = runOnTwo ? session.Database2 : session.Database1;
            m_Block = new ExecutionBlock();

            bool showComments = (m_Options.SqlOptions & SqlOptions.OutputComments) != 0;
            SQLVersion version = (SQLVersion)m_Database.SqlServerVersionInfo.Build.Major;
            BackupOptions backupOptions = new BackupOptions();
            ProgressPercentageTracker progress = new ProgressPercentageTracker();
            Row.RowType missingFromTarget = runOnTwo ? Row.RowType.In1 : Row.RowType.In2;
            Row.RowType onlyInTarget = runOnTwo ? Row.RowType.In2 : Row.RowType.In1;

            TableDifferences tables = SqlProviderHelper.GetDependencyOrderAndRemoveUnselectedTableDifferences(this, session, runOnTwo);
            SqlWriter.WriteHeaderSql(this, session, runOnTwo, true, backupOptions);
            bool droppingClustered = SqlWriter.DisableConstraints(this, tables, runOnTwo, showComments, version);
            foreach (TableDifference summary in tables.Reverse())
            {
                using (Reader rs = summary.ResultsStore.GetReader(onlyInTarget))
                    SqlWriter.WriteDeleteSql(this, summary, rs, onlyInTarget, runOnTwo, progress, select, showComments);
            }
            foreach (TableDifference summary in tables)
            {
                using (Reader rs = summary.ResultsStore.GetReader(Row.RowType.Different))
                    SqlWriter.WriteUpdateSql(this, summary, rs, Row.RowType.Different, runOnTwo, progress, select, showComments);
                using (Reader rs = summary.ResultsStore.GetReader(missingFromTarget))
                    SqlWriter.WriteAddSql(this, summary, rs, missingFromTarget, runOnTwo, progress, select, showComments);
            }
            SqlWriter.ReenableConstraints(this, tables, runOnTwo, showComments, version, droppingClustered);
            SqlWriter.WriteTrailerSql(this, tables, session, runOnTwo, true, backupOptions);
            FinishWriting();
            if (m_Database is Database folder && !string.IsNullOrEmpty(folder.ScriptFolderPath))
                AddFolderActions(folder, tables, select, runOnTwo, missingFromTarget, onlyInTarget);
            return m_Block;
        }

        /// <summary>
        /// A scripts folder target: one action for each table's data file, with the rows the
        /// script deletes, updates and adds.
        /// </summary>
        private void AddFolderActions(Database folder, TableDifferences tables, SelectionDelegate select, bool runOnTwo,
            Row.RowType missingFromTarget, Row.RowType onlyInTarget)
        {
            string dataFolder = System.IO.Path.Combine(folder.ScriptFolderPath, folder.DbInfo.DBWriteToFileOptions.ObjectPrefixes[(int)ObjectType.TableData]);
            foreach (TableDifference summary in tables)
            {
                ViewTableSuperClass target = summary.TargetTable(runOnTwo);
                string fileName = System.IO.Path.Combine(dataFolder, target.Owner + "." + target.Name + "_Data.sql");
                var action = new FolderReader.DataCompareScriptSyncAction(folder.DbInfo, ZalriLio.DalbeBex.Engine.Options.Default, fileName);
                Func<Row.RowType, Row, bool> selected = (type, r) => select == null || select(new SynchronizationRecord(summary.Name, type, r.Bookmark));
                using (Reader rs = summary.ResultsStore.GetReader(onlyInTarget))
                    foreach (Row r in rs.Where(r => selected(onlyInTarget, r)))
                        action.DeleteRow(SqlWriter.KeyOfRow(rs, r, runOnTwo));
                using (Reader rs = summary.ResultsStore.GetReader(Row.RowType.Different))
                    foreach (Row r in rs.Where(r => selected(Row.RowType.Different, r)))
                        action.UpdateRow(SqlWriter.KeyOfRow(rs, r, runOnTwo), SqlWriter.ValuesForRow(rs, r, runOnTwo));
                using (Reader rs = summary.ResultsStore.GetReader(missingFromTarget))
                    foreach (Row r in rs.Where(r => selected(missingFromTarget, r)))
                        action.AddRow(SqlWriter.InsertSqlForRow(summary, rs, r, runOnTwo));
                if (action.HasChanges)
                    m_Actions[fileName] = action;
            }
        }

        /// <summary>A live target runs the block on its server; a scripts folder takes the actions.</summary>
        public void Synchronize(ZalriLio.Shared.SQL.IDataSource target)
        {
            if (target is LiveDatabaseSource live)
                new BlockExecutor().ExecuteBlock(m_Block, live.ServerName, live.DatabaseName, live.IntegratedSecurity, live.UserName, live.Password);
            else
                Synchronize();
        }

        public void Synchronize()
        {
            foreach (ScriptSynchronizationAction action in m_Actions.Values)
                action.Check();
            foreach (ScriptSynchronizationAction action in m_Actions.Values)
                action.Execute();
        }

        public void Synchronize(BlockExecutor executor)
        {
            executor.ExecuteBlock(m_Block, m_Database.GetMetadata<ServerName>()?.Name, m_Database.GetMetadata<DatabaseName>()?.Name);
        }

        public void DisposeOfSyncInfo()
        {
            m_Actions = new SortedDictionary<string, ScriptSynchronizationAction>();
        }

        public SortedDictionary<string, ScriptSynchronizationAction> Actions => m_Actions;

        public EngineDataCompareOptions Options
        {
            get { return m_Options; }
            set { m_Options = value; }
        }

        public IDatabase Database => m_Database;
        public ExecutionBlock SQL => m_Block;
        public Messages Warnings => m_Warnings;
        public Messages Messages => m_Messages;
        public IDeploymentMessage LastMessage => m_LastMessage;
        public bool Cancel { get; set; }
        public bool WriteClrAsText => false;

        public void AddBatchMarker(bool clearRepeatedCommands = true)
        {
            m_Block.AddBatchMarker(clearRepeatedCommands);
        }

        public void AddSQL(string sql)
        {
            m_Block.AddBatch(sql);
        }

        public void AddSQL(string sql, bool batchMarker)
        {
            m_Block.AddBatch(sql);
            if (batchMarker)
                m_Block.AddBatchMarker();
        }

        public void AddSQLRepeating(string sql)
        {
            m_Block.AddBatch(sql, true);
        }

        public void AddSQLComment(string sql)
        {
            m_Block.AddBatch(sql);
        }

        public void FinishWriting()
        {
            m_Block.StopWriting();
        }

        public void AddWarning(MessageBase m)
        {
            m_Warnings.Add(m);
            m_LastMessage = m;
        }

        public void AddMessage(MessageBase m)
        {
            m_Messages.Add(m);
            m_LastMessage = m;
        }

        public bool IsInexactTable(string table) => m_InexactTables.Contains(table);
        public void AddInexactTable(string table) => m_InexactTables.Add(table);
        public void ResetInexactTables() => m_InexactTables.Clear();

        // Rows are written straight into the block; no per-row index is kept.
        public void AddIndex(Row r, FieldPairs fm, bool runOnTwo) { }
        public void EndStatement() { }

        public void AddPreSQL(ExternalSQL e) => m_PreSQL.Add(e);
        public void AddPostSQL(ExternalSQL e) => m_PostSQL.Add(e);
        public void ClearPreSQL() => m_PreSQL.Clear();
        public void ClearPostSQL() => m_PostSQL.Clear();
        public IEnumerable<ExternalSQL> PreSQL => m_PreSQL;
        public IEnumerable<ExternalSQL> PostSQL => m_PostSQL;

        // The block is handed to the caller, who disposes it.
        public void Dispose() { }
    }
}
