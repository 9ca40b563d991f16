/*
 * Describes one subpartition for scripting: name, value, tablespace, indexing, compression, an
 * optional unusable flag and in-memory settings.
 */
using ZalriLio.Oracle.Common;
using ZalriLio.Oracle.SchemaCompare.ObjectModel.Interfaces.Enums;
using ZalriLio.Oracle.SchemaCompare.ObjectModel.Interfaces.Storage;

namespace ZalriLio.Oracle.SchemaCompare.Scripters;

internal interface ISubpartitionScriptInfo : IInMemory
{
    /// <summary>
    /// A subpartition does not inherit IStorageScriptInfo, so it declares its own target version
    /// and tablespace.
    /// </summary>
    DatabaseVersion TargetVersion { get; }
    string Name { get; }
    bool SystemName { get; }
    string Value { get; }
    string Tablespace { get; }
    PartitionIndexing PartitionIndexing { get; }
    ZalriLio.Oracle.SchemaCompare.ObjectModel.Interfaces.Enums.CompressionLevel CompressionLevel { get; }
    bool? Unusable { get; }
}
