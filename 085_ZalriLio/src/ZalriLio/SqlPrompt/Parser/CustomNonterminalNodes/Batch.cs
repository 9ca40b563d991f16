/*
 * Collects local variable candidates for a batch from runtime sources registered while the tree is
 * built. Sources queue in m_RuntimeCandidateHolders until Candidates is read; each read drains the
 * queue into the shared variables list, so later registrations still appear on the next read. Once
 * StopCollecting is called, further registrations are ignored.
 */
using ZalriLio.SqlPrompt.Engine;
using ZalriLio.SqlPrompt.Metadata;
using ZalriLio.SqlPrompt.Metadata.Candidates;
using ZalriLio.SqlPrompt.Parser.CustomNodes;

namespace ZalriLio.SqlPrompt.Parser.CustomNonterminalNodes
{
    public class Batch : NonTerminalNode, IScopeContributor, ICandidateSourceCollector
    {
        private CandidateMultiList<ICandidate> variables = new CandidateMultiList<ICandidate>();
        private System.Collections.Generic.IList<IRuntimeCandidateSource> m_RuntimeCandidateHolders =
            new System.Collections.Generic.List<IRuntimeCandidateSource>();

        /// <summary>
        /// Starts true; StopCollecting switches it off for good, since nothing sets it back.
        /// </summary>
        private bool m_CollectSources = true;

        public Batch(int nt, ITreeNode parent, int parentState, SqlGrammar grammar) :
            base(nt, parent, parentState, grammar)
        {
        }

        public void Reset()
        {
        }

        public void InitVariables()
        {
            // A holder whose GetCandidate returns null adds nothing but is still removed by the
            // Clear below.
            foreach (var holder in m_RuntimeCandidateHolders)
            {
                var candidate = holder.GetCandidate();
                if (candidate != null)
                    variables.Add(candidate.Name, candidate);
            }
            // Clearing ensures each source is asked for its candidate only once, even though
            // Candidates runs this on every read.
            m_RuntimeCandidateHolders.Clear();
        }

        public ICandidateCollection Candidates
        {
            get
            {
                InitVariables();
                return variables;
            }
        }

        public bool HasCandidatesOfType(SqlPromptObjectType type)
        {
            return type == SqlPromptObjectType.Unknown || type == SqlPromptObjectType.LocalVariable;
        }

        /// <summary>
        /// Accepts the same two types that HasCandidatesOfType reports.
        /// </summary>
        public bool CollectsType(SqlPromptObjectType type)
        {
            return type == SqlPromptObjectType.Unknown || type == SqlPromptObjectType.LocalVariable;
        }

        public void RegisterSource(IRuntimeCandidateSource source)
        {
            if (m_CollectSources)
                m_RuntimeCandidateHolders.Add(source);
        }

        public void StopCollecting()
        {
            m_CollectSources = false;
        }
    }
}
