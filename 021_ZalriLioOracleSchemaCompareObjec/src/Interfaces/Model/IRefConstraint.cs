using System;
using System.Collections.Generic;
using ZalriLio.Shared.Utils.Collections;
using ZalriLio.Oracle.SchemaCompare.ObjectModel.Interfaces;
using ZalriLio.Oracle.SchemaCompare.ObjectModel.Interfaces.Enums;

namespace ZalriLio.Oracle.SchemaCompare.ObjectModel
{
    /// <summary>
    /// The members of RefConstraint that the comparison, scripting and population code reads.
    /// </summary>
    public interface IRefConstraint : IColumnProperty
    {
        [Comparison(ComparisonType.Parent)] string FullyQualifiedName { get; }
        [Comparison(ComparisonType.None)] ITable Parent { get; }
        [Comparison(ComparisonType.Parent)] string ColumnName { get; }
        [Comparison(ComparisonType.Parent)] bool WithRowId { get; }
        [Comparison(ComparisonType.Parent)] bool IsScoped { get; }
        [Comparison(ComparisonType.Parent)] string ScopedTableSchema { get; }
        [Comparison(ComparisonType.Parent)] string ScopedTableName { get; }
    }
}
