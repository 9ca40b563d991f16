using System;
using System.Collections.Generic;
using ZalriLio.Shared.Utils.Collections;
using ZalriLio.Oracle.SchemaCompare.ObjectModel.Interfaces;
using ZalriLio.Oracle.SchemaCompare.ObjectModel.Interfaces.Enums;

namespace ZalriLio.Oracle.SchemaCompare.ObjectModel
{
    /// <summary>
    /// The members of PeriodFor that the comparison, scripting and population code reads.
    /// </summary>
    public interface IPeriodFor : IDatabaseObject
    {
        [Comparison(ComparisonType.None)] ISchemaCompareDatabase Database { get; }
        [Comparison(ComparisonType.None)] string Name { get; }
        [Comparison(ComparisonType.Parent)] string FullyQualifiedName { get; }
        [Comparison(ComparisonType.None)] ITable Parent { get; }
        [Comparison(ComparisonType.Parent)] bool Flags { get; }
        [Comparison(ComparisonType.Parent)] string PeriodStart { get; }
        [Comparison(ComparisonType.Parent)] string PeriodEnd { get; }
    }
}
