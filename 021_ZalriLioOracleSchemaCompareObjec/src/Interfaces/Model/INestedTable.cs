using System;
using System.Collections.Generic;
using ZalriLio.Shared.Utils.Collections;
using ZalriLio.Oracle.SchemaCompare.ObjectModel.Interfaces;
using ZalriLio.Oracle.SchemaCompare.ObjectModel.Interfaces.Enums;

namespace ZalriLio.Oracle.SchemaCompare.ObjectModel
{
    /// <summary>
    /// The members of NestedTable that the comparison, scripting and population code reads.
    /// </summary>
    public interface INestedTable : IDatabaseObject
    {
        [Comparison(ComparisonType.None)] ITable Parent { get; }
        [Comparison(ComparisonType.None)] string Name { get; }
        [Comparison(ComparisonType.Parent)] string FullyQualifiedName { get; }
        [Comparison(ComparisonType.Parent)] string NestedItem { get; }
        [Comparison(ComparisonType.Parent)] string StorageTable { get; }
    }
}
