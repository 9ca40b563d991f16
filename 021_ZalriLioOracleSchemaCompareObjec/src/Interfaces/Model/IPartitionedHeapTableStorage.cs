using System;
using System.Collections.Generic;
using ZalriLio.Shared.Utils.Collections;
using ZalriLio.Oracle.SchemaCompare.ObjectModel.Interfaces;
using ZalriLio.Oracle.SchemaCompare.ObjectModel.Interfaces.Enums;

namespace ZalriLio.Oracle.SchemaCompare.ObjectModel
{
    /// <summary>
    /// The members of PartitionedHeapTableStorage that the comparison, scripting and population code reads.
    /// </summary>
    public interface IPartitionedHeapTableStorage : IPartitionedStorage
    {
        [Comparison(ComparisonType.Class)] IOrderedKeyedCollection<IHeapTablePartition> Partitions { get; }
        [Comparison(ComparisonType.Class)] ISubpartitionTemplateCollection SubpartitionTemplate { get; }
        [Comparison(ComparisonType.Parent)] string ReferencePartitionKey { get; }
        [Comparison(ComparisonType.Parent)] bool? IsAutomatic { get; }
    }
}
