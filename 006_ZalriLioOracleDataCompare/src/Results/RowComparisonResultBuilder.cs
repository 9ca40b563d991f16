/*
 * Mutable accumulator for one row's comparison. Callers add cells to the exposed list and set the
 * ID and result type, then call ToRowComparisonResult to freeze it into a RowComparisonResult.
 */
using System;
using System.Collections.Generic;

namespace ZalriLio.Oracle.DataCompare.Results
{
    public class RowComparisonResultBuilder
    {
        private long m_ID;
        private RowComparisonResultType m_ComparisonResultType;
        private readonly List<CellComparisonResult> m_CellResults = new List<CellComparisonResult>();

        public RowComparisonResultBuilder(long id)
        {
            m_ID = id;
        }

        public List<CellComparisonResult> CellResults
        {
            get { return m_CellResults; }
        }

        public long ID
        {
            get { return m_ID; }
            set { m_ID = value; }
        }

        public RowComparisonResultType ComparisonResultType
        {
            get { return m_ComparisonResultType; }
            set
            {
                // Undefined is refused, so once set the type can only change to another defined
                // value.
                if (value == RowComparisonResultType.Undefined)
                    throw new ArgumentException("ComparisonResultType cannot be set to Undefined.");
                m_ComparisonResultType = value;
            }
        }

        public RowComparisonResult ToRowComparisonResult()
        {
            // Because the setter refuses Undefined, the field can hold Undefined here only if it
            // was never set.
            if (m_ComparisonResultType == RowComparisonResultType.Undefined)
                throw new InvalidOperationException("The ComparisonResultType property has not been set.");

            return new RowComparisonResult(this);
        }

        public override string ToString()
        {
            // Unlike ToRowComparisonResult, this skips the Undefined check, so a builder can be
            // printed before its type is set.
            return new RowComparisonResult(this).ToString();
        }
    }
}
