/*
 * Extends the untyped CTE column by wrapping another candidate and forwarding type and DalbeBex
 * field details to it. Each of these properties casts the wrapped candidate to IColumnInfo and
 * returns false or null when the candidate does not implement that interface.
 */
using System;
using ZalriLio.DalbeBex.Engine;

namespace ZalriLio.SqlPrompt.Engine.Candidates
{
    /// <summary>
    /// Represents a column returned by a common table expression which has knowledge
    /// of column types.
    /// </summary>
    public class TypedCteColumnCandidate : UntypedCteColumnCandidate
    {
        private ICandidate _candidate;

        internal TypedCteColumnCandidate(CteCandidate owner, String name, ICandidate wrapped)
            : base(owner, name)
        {
            // The wrapped candidate is required, because every overridden property reads from it.
            if (wrapped == null) 
                throw new ArgumentNullException("wrapped", "Cannot create typed CTE column wrapping null column.");
            _candidate = wrapped;
        }

        public override Boolean IsTypeKnown
        {
            get 
            {
                var colInfo = _candidate as IColumnInfo;
                return colInfo != null && colInfo.IsTypeKnown;
            }
        }

        public override String TypeString
        {
            get 
            { 
                var colInfo = _candidate as IColumnInfo;
                return (colInfo != null) ? (colInfo.TypeString) : (null); 
            }
        }

        /// <summary>
        /// As with the type, a wrapped candidate that is not an IColumnInfo yields false and null.
        /// </summary>
        public override Boolean HasDalbeBexField { get { var colInfo = _candidate as IColumnInfo; return colInfo != null && colInfo.HasDalbeBexField; } }
        public override Field   DalbeBexField { get { var colInfo = _candidate as IColumnInfo; return (colInfo != null) ? (colInfo.DalbeBexField) : (null); } }
    }
}
