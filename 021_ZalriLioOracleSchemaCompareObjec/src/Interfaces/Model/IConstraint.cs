using System;
using System.Collections.Generic;
using ZalriLio.Shared.Utils.Collections;
using ZalriLio.Oracle.SchemaCompare.ObjectModel.Interfaces;
using ZalriLio.Oracle.SchemaCompare.ObjectModel.Interfaces.Enums;

namespace ZalriLio.Oracle.SchemaCompare.ObjectModel
{
    /// <summary>
    /// The members of Constraint that the comparison, scripting and population code reads.
    /// </summary>
    public interface IConstraint : IDatabaseObject
    {
        [Comparison(ComparisonType.None)] IHasConstraints Parent { get; }
        [Comparison(ComparisonType.Parent)] bool Deferrable { get; }
        [Comparison(ComparisonType.Parent)] bool Deferred { get; }
        [Comparison(ComparisonType.Parent)] bool Rely { get; }
        [Comparison(ComparisonType.Parent)] bool Validated { get; }
        [Comparison(ComparisonType.Parent)] bool Enabled { get; }
        [Comparison(ComparisonType.Parent)] bool SystemName { get; }
    }
}
