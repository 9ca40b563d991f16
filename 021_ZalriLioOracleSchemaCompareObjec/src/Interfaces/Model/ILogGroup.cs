using System;
using System.Collections.Generic;
using ZalriLio.Shared.Utils.Collections;
using ZalriLio.Oracle.SchemaCompare.ObjectModel.Interfaces;
using ZalriLio.Oracle.SchemaCompare.ObjectModel.Interfaces.Enums;

namespace ZalriLio.Oracle.SchemaCompare.ObjectModel
{
    /// <summary>
    /// The members of LogGroup that the comparison, scripting and population code reads.
    /// </summary>
    public interface ILogGroup : IDatabaseObject
    {
        [Comparison(ComparisonType.None)] string Name { get; }
        [Comparison(ComparisonType.None)] ITable Parent { get; }
        [Comparison(ComparisonType.Parent)] LogGroupType LogGroupType { get; }
        [Comparison(ComparisonType.Parent)] bool Always { get; }
        [Comparison(ComparisonType.Class)] IList<Tuple<string, bool>> UserLogGroupColumns { get; }
        [Comparison(ComparisonType.Parent)] bool SystemName { get; }
        [Comparison(ComparisonType.None)] ISchemaCompareDatabase Database { get; }
        [Comparison(ComparisonType.Parent)] string FullyQualifiedName { get; }
        void MakeReadOnly();
    }
}
