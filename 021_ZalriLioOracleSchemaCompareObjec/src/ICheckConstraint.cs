/*
 * Describes a check constraint by its expression and column list, both marked Parent; IsNotNull
 * carries no Comparison attribute.
 */
using System;
using System.Collections.Generic;

namespace ZalriLio.Oracle.SchemaCompare.ObjectModel
{
    public interface ICheckConstraint : IConstraint, IDatabaseObject
    {
        bool IsNotNull { get; }

        [Comparison(ComparisonType.Parent)]
        string Expression { get; }

        [Comparison(ComparisonType.Parent)]
        IList<string> Columns { get; }
    }
}
