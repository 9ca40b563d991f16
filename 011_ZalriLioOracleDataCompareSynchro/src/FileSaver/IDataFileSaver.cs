/*
 * Contract for writing per-table data files into a scripts folder from comparison results,
 * optionally narrowed by a synchronization scripter's actions.
 */
using ZalriLio.Oracle.Common.DataSources;
using ZalriLio.Oracle.DataCompare.Results;
using ZalriLio.Oracle.DataCompare.Synchronization.Oracle;
using System.Collections.Generic;

namespace ZalriLio.Oracle.DataCompare.Synchronization.FileSaver
{
    interface IDataFileSaver
    {
        void SaveFiles (IScriptsFolderDataSource dataSource, IEnumerable<TableComparisonResult> objectToSave, OracleSynchronizationScripter oracleSynchronizationScripter);
    }
}
