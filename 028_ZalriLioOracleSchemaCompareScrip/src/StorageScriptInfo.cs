/*
 * Declares the base storage settings and a segment-level extension of them. The partition and
 * partitioned-storage interfaces build on these.
 */
using System.Collections.Generic;
using ZalriLio.Oracle.Common;
using ZalriLio.Oracle.SchemaCompare.ObjectModel;

namespace ZalriLio.Oracle.SchemaCompare.Scripters;

public interface IStorageScriptInfo
{
    DatabaseVersion TargetVersion { get; }
    string Tablespace { get; }
    bool IncludeTablespace { get; }
    /// <summary>
    /// Nullable sizes and counts keep an unset value apart from zero.
    /// </summary>
    decimal? InitialExtent { get; }
    decimal? NextExtent { get; }
    byte? PctIncrease { get; }
    decimal? MinExtents { get; }
    decimal? MaxExtents { get; }
    decimal? FreeLists { get; }
    decimal? FreelistGroups { get; }
    BufferPool? BufferPool { get; }
    bool? Logging { get; }
}

public interface ISegmentStorageScriptInfo : IStorageScriptInfo
{
    byte? PctFree { get; }
    byte? PctUsed { get; }
    byte? IniTrans { get; }
    /// <summary>
    /// Segment storage adds LOB partitions beside PctFree, PctUsed and IniTrans.
    /// </summary>
    IEnumerable<ILobPartitionScriptInfo> LobPartitions { get; } 
}
