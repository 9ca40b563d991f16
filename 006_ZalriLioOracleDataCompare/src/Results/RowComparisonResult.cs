/*
 * Immutable snapshot of one compared row, built from a RowComparisonResultBuilder. It copies the
 * builder's cells into a read-only collection, takes its ID and result type, and records up front
 * whether any cell holds InvalidData. ToString renders the row for display and triggers each
 * cell's lazy equality check.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Text;

namespace ZalriLio.Oracle.DataCompare.Results
{
    public sealed class RowComparisonResult
    {
        private readonly ReadOnlyCollection<CellComparisonResult> m_CellResults;
        private readonly long m_ID;
        private readonly RowComparisonResultType m_ComparisonResultType;
        public bool HasInvalidData { get; private set; }

        internal RowComparisonResult(RowComparisonResultBuilder builder)
        {
            // Copying the list means cells added to the builder afterwards do not appear in this
            // row.
            m_CellResults = new List<CellComparisonResult>(builder.CellResults).AsReadOnly();
            m_ID = builder.ID;
            m_ComparisonResultType = builder.ComparisonResultType;
            foreach (CellComparisonResult cellResult in m_CellResults)
            {
                // The scan stops at the first cell whose source or target is InvalidData; a row
                // with no cells leaves HasInvalidData false.
                if (cellResult.SourceValue is InvalidData || cellResult.TargetValue is InvalidData)
                {
                    HasInvalidData = true;
                    break;
                }
            }
        }

        public ReadOnlyCollection<CellComparisonResult> CellResults
        {
            get { return m_CellResults; }
        }

        public long ID
        {
            get { return m_ID; }
        }

        public RowComparisonResultType ComparisonResultType
        {
            get { return m_ComparisonResultType; }
        }

        public override string ToString()
        {
            // The output is the result type's name and a comma, followed by one bracketed group
            // per cell. An equal cell shows only its source value, as [x]; an unequal cell shows
            // source then target, as [x,y]; a null side prints NULL.
            StringBuilder sb = new StringBuilder(Enum.GetName(ComparisonResultType.GetType(), ComparisonResultType) + ", ");
            foreach (CellComparisonResult cell in CellResults)
            {
                if (cell.Equal)
                {
                    sb.Append("[");
                    sb.Append(cell.SourceValue == null ? "NULL" : DatatypeUtils.FormatValue(cell.SourceValue, false));
                    sb.Append("]");
                }
                else
                {
                    sb.Append("[");
                    sb.Append(cell.SourceValue == null ? "NULL" : DatatypeUtils.FormatValue(cell.SourceValue, false));
                    sb.Append(",");
                    sb.Append(cell.TargetValue == null ? "NULL" : DatatypeUtils.FormatValue(cell.TargetValue, false));
                    sb.Append("]");
                }
            }

            return sb.ToString();
        }
    }
}
