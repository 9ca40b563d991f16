using System;
using System.Collections.Generic;
using ZalriLio.Shared.Utils.Collections;
using ZalriLio.Oracle.SchemaCompare.ObjectModel.Interfaces;
using ZalriLio.Oracle.SchemaCompare.ObjectModel.Interfaces.Enums;

namespace ZalriLio.Oracle.SchemaCompare.ObjectModel
{
    /// <summary>
    /// The members of HasConstraints that the comparison, scripting and population code reads.
    /// </summary>
    public interface IHasConstraints : ITableObject
    {
        [Comparison(ComparisonType.Class)] IKeyedCollection<IIndexConstraint> IndexConstraints { get; }
        [Comparison(ComparisonType.Class)] IKeyedCollection<IForeignKeyConstraint> ForeignKeyConstraints { get; }
        [Comparison(ComparisonType.Class)] IKeyedCollection<ICheckConstraint> CheckConstraints { get; }
    }
}
