using System;
using System.Collections.Generic;
using ZalriLio.Shared.Utils.Collections;
using ZalriLio.Oracle.SchemaCompare.ObjectModel.Interfaces;
using ZalriLio.Oracle.SchemaCompare.ObjectModel.Interfaces.Enums;

namespace ZalriLio.Oracle.SchemaCompare.ObjectModel
{
    /// <summary>
    /// The members of ForeignKeyConstraint that the comparison, scripting and population code reads.
    /// </summary>
    public interface IForeignKeyConstraint : IConstraint
    {
        [Comparison(ComparisonType.Class)] IIndexConstraint ReferencedIndex { get; }
        [Comparison(ComparisonType.Parent)] ForeignKeyOnDeleteAction OnDeleteAction { get; }
        [Comparison(ComparisonType.Parent)] IList<KeyValuePair<string, string>> Columns { get; }
    }
}
