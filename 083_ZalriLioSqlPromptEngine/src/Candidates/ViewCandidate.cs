using ZalriLio.DalbeBex.Engine;

namespace ZalriLio.SqlPrompt.Engine.Candidates
{
    /// <summary>
    /// This concrete wrapper class wraps objects that Zalrilio.DalbeBex.Engine.View
    /// and provides functionality for use by SqlPrompt.
    /// </summary>
    public class ViewCandidate : AbstractViewTableCandidate
    {
        internal ViewCandidate(View wrapped) : base(wrapped) { }
        /// <summary>
        /// Returns null when the wrapped object is not a View, because the "as" cast never throws.
        /// </summary>
        public View View { get { return Wrapped as View; } }
        public override SqlPromptObjectType ObjectType { get { return SqlPromptObjectType.View; } }
    }
}
