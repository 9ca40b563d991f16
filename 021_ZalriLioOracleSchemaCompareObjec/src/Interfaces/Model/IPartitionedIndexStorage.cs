using System;
using System.Collections.Generic;
using ZalriLio.Shared.Utils.Collections;
using ZalriLio.Oracle.SchemaCompare.ObjectModel.Interfaces;
using ZalriLio.Oracle.SchemaCompare.ObjectModel.Interfaces.Enums;

namespace ZalriLio.Oracle.SchemaCompare.ObjectModel
{
    /// <summary>
    /// The members of PartitionedIndexStorage that the comparison, scripting and population code reads.
    /// </summary>
    public interface IPartitionedIndexStorage : IPartitionedStorage, IIndexStorage
    {
        [Comparison(ComparisonType.Class)] IOrderedKeyedCollection<IIndexPartition> Partitions { get; }
        [Comparison(ComparisonType.Parent)] bool Global { get; }
    }
}
