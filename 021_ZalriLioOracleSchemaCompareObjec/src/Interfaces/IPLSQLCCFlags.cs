/*
 * Exposes one CCFlags string, tagged ComparisonType.Parent.
 */
using System;

namespace ZalriLio.Oracle.SchemaCompare.ObjectModel.Interfaces
{
    public interface IPLSQLCCFlags
    {
        [Comparison(ComparisonType.Parent)] string CCFlags { get; }
    }
}
