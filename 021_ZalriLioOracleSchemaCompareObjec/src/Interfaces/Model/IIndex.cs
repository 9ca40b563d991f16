using System;
using System.Collections.Generic;
using ZalriLio.Shared.Utils.Collections;
using ZalriLio.Oracle.SchemaCompare.ObjectModel.Interfaces;
using ZalriLio.Oracle.SchemaCompare.ObjectModel.Interfaces.Enums;

namespace ZalriLio.Oracle.SchemaCompare.ObjectModel
{
    /// <summary>
    /// The members of Index that the comparison, scripting and population code reads.
    /// </summary>
    public interface IIndex : ISchemaObject
    {
        [Comparison(ComparisonType.None)] ITableObject Parent { get; }
        [Comparison(ComparisonType.Parent)] RelationalIndexType IndexType { get; }
        [Comparison(ComparisonType.Parent)] bool Unique { get; }
        [Comparison(ComparisonType.Parent)] bool Unusable { get; }
        [Comparison(ComparisonType.Parent)] bool Generated { get; }
        [Comparison(ComparisonType.Parent)] bool ConstraintIndex { get; }
        [Comparison(ComparisonType.Parent)] string DomainIndexTypeSchema { get; }
        [Comparison(ComparisonType.Parent)] string DomainIndexTypeName { get; }
        [Comparison(ComparisonType.Parent)] string DomainIndexParameters { get; }
        [Comparison(ComparisonType.Parent)] Indexing Indexing { get; }
        [Comparison(ComparisonType.Class)] IList<Tuple<ITableColumn, Order>> Columns { get; }
        [Comparison(ComparisonType.Class)] IList<Tuple<ITableColumn, ITableColumn>> JoinedColumns { get; }
        [Comparison(ComparisonType.Class)] IIndexStorage Storage { get; }
        [Comparison(ComparisonType.Parent)] short? ParallelDegree { get; }
        [Comparison(ComparisonType.Parent)] short? ParallelInstances { get; }
        [Comparison(ComparisonType.Parent)] bool Visible { get; }
    }
}
