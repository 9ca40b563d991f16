/*
 * Represents a CTE column known only by its name, with quotes stripped at construction. Here the
 * type and the DalbeBex field are always unknown; TypedCteColumnCandidate overrides these members
 * to forward them to a wrapped column.
 */
using System;
using ZalriLio.DalbeBex.Engine;

namespace ZalriLio.SqlPrompt.Engine.Candidates
{
    /// <summary>
    /// Represents a column returned by a common table expression which has no
    /// knowledge of column types.
    /// </summary>
    public class UntypedCteColumnCandidate : AbstractCteColumnCandidate
    {
        private readonly String _name;

        internal UntypedCteColumnCandidate(CteCandidate owner, String name)
            : base(owner)
        {
            // A null name is rejected before StripQuotes ever sees it.
            if (name == null) 
                throw new ArgumentNullException("name", "Cannot create CTE column with null name.");
            _name = ObjectNameParser.StripQuotes(name);
        }

        public override String ColumnName { get { return _name; } }

        public override Boolean HasDalbeBexField { get { return false; } }
        public override Field   DalbeBexField { get { return null; } }

        public override Boolean IsTypeKnown { get { return false; } }
        public override String TypeString { get { return null; } }
    }
}
