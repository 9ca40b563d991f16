using System;
using System.Collections.Generic;
using ZalriLio.Shared.Utils.Collections;
using ZalriLio.Oracle.SchemaCompare.ObjectModel.Interfaces;
using ZalriLio.Oracle.SchemaCompare.ObjectModel.Interfaces.Enums;

namespace ZalriLio.Oracle.SchemaCompare.ObjectModel
{
    /// <summary>
    /// The members of IndexConstraint that the comparison, scripting and population code reads.
    /// </summary>
    public interface IIndexConstraint : IConstraint
    {
        [Comparison(ComparisonType.Class)] IIndex Index { get; }
        [Comparison(ComparisonType.Parent)] string DependencyIndexName { get; }
        [Comparison(ComparisonType.Parent)] string DependencyIndexSchema { get; }
        [Comparison(ComparisonType.Parent)] bool PrimaryKey { get; }
        [Comparison(ComparisonType.Parent)] IList<string> Columns { get; }
    }
}
