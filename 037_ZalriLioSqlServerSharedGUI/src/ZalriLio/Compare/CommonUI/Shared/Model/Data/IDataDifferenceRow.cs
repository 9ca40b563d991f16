using System.Collections.Generic;
using ZalriLio.Compare.CommonUI.Shared.Data;

namespace ZalriLio.Compare.CommonUI.Shared.Model.Data
{
    /// <summary>
    /// One table of a data comparison: how it compared and how many rows of each kind it holds.
    /// </summary>
    public interface IDataDifferenceRow : IDifferenceRow
    {
        DataDifferenceType DifferenceType { get; }

        int DifferenceCount(DataRowType rowType);

        /// <summary>How many rows differ on this field.</summary>
        int DifferenceCount(IFieldPair field);

        /// <summary>How many rows of this kind differ on this field.</summary>
        int DifferenceCount(DataRowType rowType, IFieldPair field);

        /// <summary>The compared columns, in the order the grid shows them.</summary>
        IEnumerable<IFieldPair> Fields { get; }

        /// <summary>A new reader over the rows of this kind; the caller disposes it.</summary>
        IReader GetReader(DataRowType rowType);

        /// <summary>The WHERE clauses the comparison applied to each side; empty when none.</summary>
        string LWhereClause { get; }

        string RWhereClause { get; }

        /// <summary>Some rows hold values that can't be deployed.</summary>
        bool HasInvalidData { get; }
    }
}
