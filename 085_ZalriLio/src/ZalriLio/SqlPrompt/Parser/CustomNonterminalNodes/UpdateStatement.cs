/*
 * Alias scope for an UPDATE statement that stores table aliases and resolves a name here first,
 * then in the nearest enclosing IAliasScope. It contributes no columns of its own: FindScopeColumn
 * always returns null, and Candidates is an empty list created on first read and kept.
 */
using System;
using System.Collections.Generic;
using ZalriLio.SqlPrompt.Engine;
using ZalriLio.SqlPrompt.Metadata;
using ZalriLio.SqlPrompt.Metadata.Candidates;
using ZalriLio.SqlPrompt.Parser.Parser_Candidates;

namespace ZalriLio.SqlPrompt.Parser.CustomNonterminalNodes
{
    public class UpdateStatement : NonTerminalNode, IAliasScope
    {
        private ICandidateMultiType<ICandidate> candidates;

        /// <summary>
        /// Uses the default case-sensitive string comparer, unlike SelectStatement's alias map.
        /// </summary>
        private IDictionary<string, ICandidate> aliases = new Dictionary<string, ICandidate>();

        public UpdateStatement(int nt, ITreeNode parent, int parentState, SqlGrammar grammar)
            : base(nt, parent, parentState, grammar)
        {
        }

        /// <summary>
        /// Dictionary.Add throws ArgumentException when the name is already present, whereas
        /// SelectStatement keeps the first alias instead.
        /// </summary>
        public void AddAlias (string name, TBVAliasCandidate cand)
        {
            aliases.Add(name, cand);
        }

        /// <summary>
        /// Returns null when neither this scope nor any enclosing one defines the name.
        /// </summary>
        public ICandidate FindTBVAlias(string name)
        {
            if (aliases == null)
                return null;

            ICandidate alias = null;
            if (aliases.TryGetValue(name, out alias))
                return alias;

            IAliasScope parent = NodeProcessor.GetAncestorOfType<IAliasScope>(Parent);
            if (parent != null)
                return parent.FindTBVAlias(name);

            return null;
        }

        public ICandidate FindScopeColumn(string name)
        {
            return null;
        }

        /// <summary>
        /// Local aliases, empty-named ones included, come before all aliases of enclosing scopes.
        /// </summary>
        public IEnumerable<ICandidate> Aliases
        {
            get
            {
                if (DefinedAliases != null)
                    foreach (ICandidate alias in DefinedAliases.Values)
                        yield return alias;

                IAliasScope parent = NodeProcessor.GetAncestorOfType<IAliasScope>(Parent);
                if (parent != null)
                    foreach (ICandidate alias in parent.Aliases)
                        yield return alias;
            }
        }

        public IDictionary<string, ICandidate> DefinedAliases
        {
            get
            {
                return aliases;
            }
        }

        /// <summary>
        /// No candidates can be added, so the list stays empty.
        /// </summary>
        public void AddCandidate(ICandidate candidate)
        {
            throw new NotSupportedException();
        }

        public ICandidateCollection Candidates
        {
            get
            {
                // Built once and kept, so later reads return the same empty list.
                if (candidates == null)
                    UpdateCandidates();
                return candidates;
            }
        }

        public bool HasCandidatesOfType(SqlPromptObjectType type)
        {
            return type == SqlPromptObjectType.Column;
        }

        private void UpdateCandidates()
        {
            candidates = new CandidateMultiList<ICandidate>();
        }
    }
}
