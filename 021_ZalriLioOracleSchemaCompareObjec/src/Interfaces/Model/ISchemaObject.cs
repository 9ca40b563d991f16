using System;
using System.Collections.Generic;
using ZalriLio.Shared.Utils.Collections;
using ZalriLio.Oracle.SchemaCompare.ObjectModel.Interfaces;
using ZalriLio.Oracle.SchemaCompare.ObjectModel.Interfaces.Enums;

namespace ZalriLio.Oracle.SchemaCompare.ObjectModel
{
    /// <summary>
    /// The members of SchemaObject that the comparison, scripting and population code reads.
    /// </summary>
    public interface ISchemaObject : IDatabaseObject
    {
        [Comparison(ComparisonType.None)] string Schema { get; }
    }
}
