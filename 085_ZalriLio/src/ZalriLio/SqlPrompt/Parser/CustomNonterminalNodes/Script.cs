/*
 * Holds the script-level candidate list, fed by runtime sources that are registered while
 * collection is on and merged into the list whenever Candidates is read. A source with the same
 * name as a scripted table already in the list updates that table instead of adding a second
 * entry.
 */
using System.Collections.Generic;
using ZalriLio.SqlPrompt.Engine;
using ZalriLio.SqlPrompt.Metadata;
using ZalriLio.SqlPrompt.Metadata.Candidates;
using ZalriLio.SqlPrompt.Parser.CustomNodes;
using Parser_Candidates = ZalriLio.SqlPrompt.Parser.Parser_Candidates;

namespace ZalriLio.SqlPrompt.Parser.CustomNonterminalNodes
{

    public class Script : NonTerminalNode, IScopeContributor, ICandidateRegistry
    {
        private CandidateMultiList<ICandidate> candidates = new CandidateMultiList<ICandidate>();
        private IList<IRuntimeCandidateSource> sources = new List<IRuntimeCandidateSource>();
        private bool collecting = true;
        public Script(int nt, ITreeNode parent, int parentState, SqlGrammar grammar)
            : base(nt, parent, parentState, grammar)
        { }

        /// <summary>
        /// Consumes all pending sources. Because sources is cleared at the end, each source is read
        /// once, even though Candidates calls this on every read.
        /// </summary>
        public void InitObjects()
        {
            foreach (var src in sources)
            {
                var tbl = src.GetCandidate();
                if (tbl != null)
                {
                    // Example: if T is already listed as a ScriptedTableCandidate and a new source
                    // yields T with InnerTable set, the existing entry's InnerTable is replaced.
                    // If the new T has no InnerTable, its Columns are replaced instead, and either
                    // way the list still holds one T.
                    var existing = candidates.GetObject(tbl.Name) as Parser_Candidates.ScriptedTableCandidate;
                    if (existing!=null)
                    {
                        var newobj = tbl as Parser_Candidates.ScriptedTableCandidate;
                        if(newobj.InnerTable != null)
                        {
                            existing.InnerTable = newobj.InnerTable;
                        }
                        else
                        {
                            existing.Columns = newobj.Columns;
                        }
                    }
                    else
                    {
                        candidates.Add(tbl.Name, tbl);
                    }
                }
            }
            sources.Clear();
        }
        public void AddCandidate(ICandidate candidate)
        {
            // Candidates enter this registry only through registered sources.
            throw new System.NotSupportedException();
        }

        public ICandidateCollection Candidates
        {
            get
            {
                InitObjects();
                return candidates;
            }
        }

        public bool HasCandidatesOfType(SqlPromptObjectType type)
        {
            return type == SqlPromptObjectType.Unknown;
        }

        public bool CollectsType(SqlPromptObjectType type)
        {
            return type == SqlPromptObjectType.Unknown;
        }

        public void RegisterSource(IRuntimeCandidateSource source)
        {
            // After StopCollecting, new sources are dropped without notice.
            if (collecting)
                sources.Add(source);
        }


        public void StopCollecting()
        {
            collecting = false;
        }
    }
}
