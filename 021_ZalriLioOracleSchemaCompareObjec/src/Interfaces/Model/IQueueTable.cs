using System;
using System.Collections.Generic;
using ZalriLio.Shared.Utils.Collections;
using ZalriLio.Oracle.SchemaCompare.ObjectModel.Interfaces;
using ZalriLio.Oracle.SchemaCompare.ObjectModel.Interfaces.Enums;

namespace ZalriLio.Oracle.SchemaCompare.ObjectModel
{
    /// <summary>
    /// The members of QueueTable that the comparison, scripting and population code reads.
    /// </summary>
    public interface IQueueTable : ISchemaObject
    {
        [Comparison(ComparisonType.Parent)] string PayloadType { get; }
        [Comparison(ComparisonType.Parent)] string PayloadTypeName { get; }
        [Comparison(ComparisonType.Parent)] string PayloadTypeSchema { get; }
        [Comparison(ComparisonType.Parent)] QueueTableType Type { get; }
        [Comparison(ComparisonType.Class)] ISegmentStorage Storage { get; }
        [Comparison(ComparisonType.Class)] QueueTableSortKey SortKey1 { get; }
        [Comparison(ComparisonType.Class)] QueueTableSortKey? SortKey2 { get; }
        [Comparison(ComparisonType.Parent)] bool MultipleConsumers { get; }
        [Comparison(ComparisonType.Parent)] decimal TransactionalGrouping { get; }
        [Comparison(ComparisonType.Parent)] string Comment { get; }
        [Comparison(ComparisonType.Parent)] decimal PrimaryInstance { get; }
        [Comparison(ComparisonType.Parent)] decimal SecondaryInstance { get; }
        [Comparison(ComparisonType.Parent)] string CompatibleString { get; }
        [Comparison(ComparisonType.Parent)] bool Secure { get; }
    }
}
