using System;
using System.Collections.Generic;
using ZalriLio.Shared.ComparisonInterfaces.Deployment;
using ZalriLio.DalbeBex.Engine;
using ExecutionBlock = ZalriLio.Shared.SQL.ExecutionBlock.ExecutionBlock;
using ZalriLio.DalbeBex.Engine.ReadFromFolder;
using EngineDataCompareOptions = ZalriLio.SQLDataCompare.Engine.EngineDataCompareOptions;
using ZalriLio.SQLDataCompare.Engine.ResultsStore;


namespace ZalriLio.SQLDataCompare.Engine
{
    /// <summary>
    /// Collects the synchronization script: SQL text, batch markers, pre and post scripts, warnings
    /// and messages. Disposable because it holds buffered output.
    /// </summary>
    internal interface IWriter : IWriterBase, IDisposable
    {
        #region Options & Properties
        EngineDataCompareOptions Options { get; set; }
        /// <summary>
        /// When clearRepeatedCommands is true, repeating commands queued so far are dropped at this
        /// batch marker.
        /// </summary>
        void AddBatchMarker(bool clearRepeatedCommands = true);
        void AddSQL(string sql, bool batchMarker);
        void AddSQLRepeating(string sql);
        /// <summary>
        /// Call once all statements are added, before reading SQL.
        /// </summary>
        void FinishWriting();
        IDatabase Database { get; }
        ExecutionBlock SQL { get; }
        ZalriLio.DalbeBex.Engine.Messages Warnings { get; }
        ZalriLio.DalbeBex.Engine.Messages Messages { get; }
        #endregion
        void ResetInexactTables();

        void AddPostSQL(ExternalSQL e);
        void AddPreSQL(ExternalSQL e);
        void ClearPostSQL();
        void ClearPreSQL();
        IEnumerable<ExternalSQL> PreSQL { get; }
        IEnumerable<ExternalSQL> PostSQL { get; }
        
        // Sync the data stored in the database with the data stored on disk accord to the actions taken by the user.
        void Synchronize();

        /// <summary>
        /// Same as Synchronize, but the given executor runs the generated blocks.
        /// </summary>
        void Synchronize(BlockExecutor executor);
        
        // Prior to synchronzing we keep around all the Rows in Memory which can get quite large.
        // Call this once the synchonziation is done
        void DisposeOfSyncInfo();

        /// <summary>
        /// Sorted by key string, so actions come out in a stable order.
        /// </summary>
        SortedDictionary<string,ScriptSynchronizationAction> Actions { get; }
    }
    /// <summary>
    /// The writing members shared by every writer, separate from the options and synchronization
    /// members.
    /// </summary>
    internal interface IWriterBase
    {
        #region Method

        void AddWarning(MessageBase m);
        void AddMessage(MessageBase m);
        void AddSQL(string sql);
        void AddSQLComment(string sql);
        bool Cancel { get; set; }
        IDeploymentMessage LastMessage { get; }
        /// <summary>
        /// Tables marked inexact have repeating comparison keys, so a full row where clause may hit
        /// more rows than intended.
        /// </summary>
        bool IsInexactTable(string table);
        void AddInexactTable(string table);
        void AddIndex(ResultsStore.Row r, FieldPairs fm, bool runOnTwo);
        void EndStatement();
        bool WriteClrAsText { get; }
        #endregion
    }
}
