using System;
using System.Collections.Generic;
using ZalriLio.Shared.Utils.Collections;
using ZalriLio.Oracle.SchemaCompare.ObjectModel.Interfaces;
using ZalriLio.Oracle.SchemaCompare.ObjectModel.Interfaces.Enums;

namespace ZalriLio.Oracle.SchemaCompare.ObjectModel
{
    /// <summary>
    /// The members of DatabaseObject that the comparison, scripting and population code reads.
    /// </summary>
    public interface IDatabaseObject
    {
        [Comparison(ComparisonType.None)] ISchemaCompareDatabase Database { get; }
        [Comparison(ComparisonType.None)] string Name { get; }
        [Comparison(ComparisonType.None)] string FullyQualifiedName { get; }
    }
}
