using System;
using System.Collections.Generic;
using ZalriLio.Shared.Utils.Collections;
using ZalriLio.Oracle.SchemaCompare.ObjectModel.Interfaces;
using ZalriLio.Oracle.SchemaCompare.ObjectModel.Interfaces.Enums;

namespace ZalriLio.Oracle.SchemaCompare.ObjectModel
{
    /// <summary>
    /// The members of LobPartition that the comparison, scripting and population code reads.
    /// </summary>
    public interface ILobPartition : IStorage, IColumnProperty
    {
        [Comparison(ComparisonType.Parent)] string ColumnName { get; }
        [Comparison(ComparisonType.Parent)] LobType LobType { get; }
        [Comparison(ComparisonType.Class)] XmlTypeStorageTypeEnum? XmlTypeStorageType { get; }
        [Comparison(ComparisonType.Parent)] string SegmentName { get; }
        [Comparison(ComparisonType.Parent)] bool SecureFile { get; }
        [Comparison(ComparisonType.Parent)] bool? InRowStorage { get; }
        [Comparison(ComparisonType.Parent)] int? Chunk { get; }
        [Comparison(ComparisonType.Parent)] byte? PctVersion { get; }
        [Comparison(ComparisonType.Parent)] decimal? Freepools { get; }
        [Comparison(ComparisonType.Class)] LobCache? Cache { get; }
        [Comparison(ComparisonType.Class)] LobCompression? Compression { get; }
        [Comparison(ComparisonType.Parent)] bool? Deduplicate { get; }
    }
}
