/*
 * Declares a disposable comparison data source whose flags mark it as a live server, script or
 * backup; it reports connection state and database, counts records over listed tables for a
 * session, lists files per table, and creates table readers.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Data;

namespace ZalriLio.SQLDataCompare.Engine.SQLProvider
{
    interface ISQLProvider : IDisposable
    {
        void Close();

        int GetRecordCount(List<ZalriLio.DalbeBex.Engine.ViewTableSuperClass> tableNames, ComparisonSession session);

        ConnectionState State { get; }

        ZalriLio.DalbeBex.Engine.IDatabase Database { get; }

        bool IsLiveServer { get; }

        bool IsScript { get; }

        bool IsBackup { get; }

        ITableReader GetTableReader(ComparisonSession cs, bool binaryNewDataTypes, TableMapping mapping, ComparisonOptions options, bool runOnTwo);

        IList<FileInfo> GetFileInfos(ZalriLio.DalbeBex.Engine.ViewTableSuperClass table);
    }
}
