/*
 * Statement-level candidate registry that keys by name every candidate added during parsing except
 * aliases and those of type None. Runtime sources can be registered until StopCollecting is
 * called. Sources already registered keep being polled on every Candidates read, and each distinct
 * non-null result is added once to the same list.
 */
using System.Collections.Generic;
using ZalriLio.SqlPrompt.Engine;
using ZalriLio.SqlPrompt.Metadata;
using ZalriLio.SqlPrompt.Metadata.Candidates;
using ZalriLio.SqlPrompt.Parser.CustomNodes;

namespace ZalriLio.SqlPrompt.Parser.CustomNonterminalNodes
{
    public class SqlStatement : NonTerminalNode, ICandidateRegistry, CustomNodes.IScopeContributor
    {
        private CandidateMultiList<ICandidate> candidates = new CandidateMultiList<ICandidate>();

        private List<IRuntimeCandidateSource> sources = new List<IRuntimeCandidateSource>();

        /// <summary>
        /// Remembers candidates already taken from runtime sources, so repeated polling does not
        /// add the same object twice.
        /// </summary>
        private HashSet<ICandidate> addedRuntimeCandidates = new HashSet<ICandidate>();

        private bool collecting = true;
        public SqlStatement(int nt, ITreeNode parent, int parentState, SqlGrammar grammar)
            : base(nt, parent, parentState, grammar)
        {
        }

        public void AddCandidate(ICandidate candidate)
        {
            if (candidate.ObjectType != SqlPromptObjectType.Alias && candidate.ObjectType != SqlPromptObjectType.None)
                candidates.Add(candidate.Name, candidate);
        }

        public ICandidateCollection Candidates
        {
            get
            {
                // Runtime sources are queried on every read, and results not already added are
                // added to the same list.
                if (sources.Count > 0)
                    UpdateCandidates();
                return candidates;
            }
        }

        /// <summary>
        /// Reports true for every type, including Alias and None, which AddCandidate and
        /// CollectsType exclude.
        /// </summary>
        public bool HasCandidatesOfType(SqlPromptObjectType type)
        {
            return true;
        }

        public bool CollectsType(SqlPromptObjectType type)
        {
            return type != SqlPromptObjectType.Alias && type != SqlPromptObjectType.None;
        }

        /// <summary>
        /// Ignored after StopCollecting, and there is no duplicate check on sources.
        /// </summary>
        public void RegisterSource(IRuntimeCandidateSource source)
        {
            if (collecting)
                this.sources.Add(source);
        }

        private void UpdateCandidates()
        {
            foreach (IRuntimeCandidateSource source in this.sources)
            {
                var candidate = source.GetCandidate();

                // A source with nothing to offer returns null and is asked again on the next read.
                if (candidate == null)
                    continue;

                if (!addedRuntimeCandidates.Add(candidate))
                    continue;

                candidates.Add(candidate.Name, candidate);
            }
        }

        public void StopCollecting()
        {
            this.collecting = false;
        }
    }
}
