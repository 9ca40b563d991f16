using System;
using System.Collections.Generic;
using ZalriLio.Shared.Utils.Collections;
using ZalriLio.Oracle.SchemaCompare.ObjectModel.Interfaces;
using ZalriLio.Oracle.SchemaCompare.ObjectModel.Interfaces.Enums;

namespace ZalriLio.Oracle.SchemaCompare.ObjectModel
{
    /// <summary>
    /// The members of IndexPartition that the comparison, scripting and population code reads.
    /// </summary>
    public interface IIndexPartition : IPartition
    {
        [Comparison(ComparisonType.Class)] IOrderedKeyedCollection<IIndexSubpartition> Subpartitions { get; }
        [Comparison(ComparisonType.Parent)] bool Unusable { get; }
    }
}
