using System;
using System.Collections.Generic;
using ZalriLio.Shared.Utils.Collections;
using ZalriLio.Oracle.SchemaCompare.ObjectModel.Interfaces;
using ZalriLio.Oracle.SchemaCompare.ObjectModel.Interfaces.Enums;

namespace ZalriLio.Oracle.SchemaCompare.ObjectModel
{
    /// <summary>
    /// The members of PartitionedStorage that the comparison, scripting and population code reads.
    /// </summary>
    public interface IPartitionedStorage : ISegmentStorage
    {
        [Comparison(ComparisonType.Parent)] PartitioningType PartitioningType { get; }
        [Comparison(ComparisonType.Parent)] PartitioningType SubpartitioningType { get; }
        [Comparison(ComparisonType.Class)] IList<string> PartitionFields { get; }
        [Comparison(ComparisonType.Class)] IList<string> SubpartitionFields { get; }
        [Comparison(ComparisonType.Class)] CompressionLevel CompressionLevel { get; }
        [Comparison(ComparisonType.Parent)] string RangeIntervalExpression { get; }
        [Comparison(ComparisonType.Class)] IList<string> RangeTableSpaces { get; }
    }
}
