/*
 * Supplies the target database version and the LOB subpartition details for a heap table
 * subpartition.
 */
using System.Collections.Generic;

namespace ZalriLio.Oracle.SchemaCompare.Scripters
{
    internal interface IHeapTableSubpartitionScriptInfo
    {
        Common.DatabaseVersion TargetVersion { get; }
        IEnumerable<ILobSubpartitionScriptInfo> LobSubpartitions { get; }
    }
}
