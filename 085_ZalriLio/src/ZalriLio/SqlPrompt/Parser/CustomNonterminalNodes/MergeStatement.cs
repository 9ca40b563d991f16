/*
 * Acts as a parse-tree scope node that keeps the aliases defined inside it and builds a cached
 * list of completion candidates. Alias lookups check the local aliases first and then the nearest
 * enclosing IAliasScope found from Parent, so an inner name shadows an outer one. Candidates come
 * from registered runtime sources, each giving its table and, for table data types, its columns,
 * followed by candidates added directly. Sources and added candidates must be in place before
 * Candidates is first read, because the built list is cached and not rebuilt.
 */
using System.Collections.Generic;
using ZalriLio.SqlPrompt.Engine;
using ZalriLio.SqlPrompt.Metadata;
using ZalriLio.SqlPrompt.Metadata.Candidates;
using ZalriLio.SqlPrompt.Metadata.Metadata_Interfaces;
using ZalriLio.SqlPrompt.Parser.CustomNodes;
using ZalriLio.SqlPrompt.Parser.Parser_Candidates;

namespace ZalriLio.SqlPrompt.Parser.CustomNonterminalNodes
{
    /// <summary>
    /// This class will enclose a merge statement - it will collect the aliases and objects from such structure separately
    ///    as we need target and source objects to be available in the candidate list, but only the target object to be
    ///       available in this node's scope
    /// </summary>
    public class MergeStatement : NonTerminalNode, IAliasScope
    {
        /// <summary>
        /// Null until Candidates is first read, when RegenerateObjects fills it once.
        /// </summary>
        private ICandidateMultiType<ICandidate> candidates;
        private readonly IDictionary<string, ICandidate> definedAliases = new Dictionary<string, ICandidate>();
        private readonly IList<ICandidate> addedCandidates = new List<ICandidate>();
        private List<IRuntimeCandidateSource> sources = new List<IRuntimeCandidateSource>();
        private bool collecting = true;

        public MergeStatement(int nt, ITreeNode parent, int parentState, SqlGrammar grammar) : base(nt, parent, parentState, grammar)
        {
        }

        public void AddAlias(string name, TBVAliasCandidate cand)
        {
            if (name.ToUpper()=="USING")  // we need the alias there only for the completition to work
                return;
            // Dictionary.Add throws ArgumentException if the same name is added twice, and keys
            // compare case-sensitively because no comparer is given.
            definedAliases.Add(name, cand);
        }

        public ICandidate FindTBVAlias(string name)
        {
            if (definedAliases == null) return null;
            ICandidate res = null;
            // A local alias hides any alias of the same name in enclosing scopes.
            if (definedAliases.TryGetValue(name, out res)) return res;

            // Falls back to the nearest enclosing IAliasScope, and returns null when there is
            // none.
            var scope = NodeProcessor.GetAncestorOfType<IAliasScope>(Parent);

            return scope != null ? scope.FindTBVAlias(name) : null;
        }

        public ICandidate FindScopeColumn(string name)
        {
            // Column names are never resolved through this scope.
            return null;
        }

        public IEnumerable<ICandidate> Aliases
        {
            get
            {
                if (DefinedAliases != null)
                {
                    foreach (var item in DefinedAliases.Values)
                    {
                        yield return item;
                    }
                }
                // Outer aliases follow the local ones, so a consumer that takes the first match by
                // name sees the inner definition.
                var scope = NodeProcessor.GetAncestorOfType<IAliasScope>(Parent);
                if (scope != null)
                {
                    foreach (var item in scope.Aliases)
                    {
                        yield return item;
                    }
                }
            }
        }

        public IDictionary<string, ICandidate> DefinedAliases => definedAliases;

        public void AddCandidate(ICandidate candidate)
        {
            addedCandidates.Add(candidate);
        }

        public ICandidateCollection Candidates
        {
            get
            {
                if (candidates == null)
                {
                    RegenerateObjects();
                }
                return candidates;
            }
        }

        public bool HasCandidatesOfType(SqlPromptObjectType type)
        {
            // Reports table candidates, plus Unknown.
            return type == SqlPromptObjectType.UserTable || type == SqlPromptObjectType.Unknown;
        }

        private void RegenerateObjects()
        {
            candidates = new CandidateMultiList<ICandidate>();
            foreach (var src in sources)
            {
                var tbl = src.GetCandidate();
                if (tbl != null)
                {
                    // Example: a source yielding table T with columns A and B adds three entries,
                    // T, A and B, keyed by their names.
                    candidates.Add(tbl.Name, tbl);
                    var td = tbl as ITableDataType;
                    if (td != null)
                    {
                        foreach (var item in td.Columns)
                        {
                            candidates.Add(item.Name, item);
                        }
                    }
                }
            }
            // Directly added candidates go after all entries that come from sources.
            foreach (var candidate in addedCandidates)
            {
                candidates.Add(candidate.Name, candidate);
            }
        }


        public bool CollectsType(SqlPromptObjectType type)
        {
            // Accepts Unknown, View and TableValuedFunction objects, which is a different set from
            // the UserTable and Unknown pair that HasCandidatesOfType reports.
            return type == SqlPromptObjectType.Unknown
                || type == SqlPromptObjectType.View
                || type == SqlPromptObjectType.TableValuedFunction
                ;
        }

        public void RegisterSource(IRuntimeCandidateSource source)
        {
            // Sources are read only when Candidates is first built, so one registered afterwards
            // does not change the cached list.
            sources.Add(source);
        }

        public void StopCollecting()
        {
            collecting = false;
        }
    }
}
