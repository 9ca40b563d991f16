using ZalriLio.DalbeBex.ASTParser.Syntax;
using ZalriLio.DalbeBex.Engine;

namespace ZalriLio.SqlPrompt.Engine.Candidates
{
    /// <summary>
    /// This concrete wrapper class wraps objects that Zalrilio.DalbeBex.Engine.Table
    /// and provides functionality for use by SqlPrompt.
    /// </summary>
    public class TableCandidate : AbstractViewTableCandidate
    {
        internal TableCandidate(Table wrapped) : base(wrapped) { }
        /// <summary>
        /// Returns null when the wrapped object is not a Table, because the "as" cast never throws.
        /// </summary>
        public Table Table { get { return Wrapped as Table; } }
        public override SqlPromptObjectType ObjectType { get { return SqlPromptObjectType.Table; } }
    }
}
