using System;
using System.Collections.Generic;
using ZalriLio.Shared.Utils.Collections;
using ZalriLio.Oracle.SchemaCompare.ObjectModel.Interfaces;
using ZalriLio.Oracle.SchemaCompare.ObjectModel.Interfaces.Enums;

namespace ZalriLio.Oracle.SchemaCompare.ObjectModel
{
    /// <summary>
    /// The members of PLSQLObject that the comparison, scripting and population code reads.
    /// </summary>
    public interface IPLSQLObject : ISchemaObject
    {
        [Comparison(ComparisonType.Parent)] int TextID { get; }
        [Comparison(ComparisonType.Parent)] string Text { get; }
        [Comparison(ComparisonType.Parent)] bool Valid { get; }
        [Comparison(ComparisonType.Parent)] bool Editionable { get; }
        [Comparison(ComparisonType.Parent)] string CCFlags { get; }
    }
}
