/*
 * Represents a table's index as a completion candidate. Constructing it registers it with the
 * owning table, and its completion text comes from the completer's index routine.
 */
using System.Drawing;
using ZalriLio.SqlPrompt.Metadata;
using ZalriLio.SqlPrompt.Metadata.CandidateInterfaces;
using ZalriLio.SqlPrompt.Metadata.CompletionFragment;
using ZalriLio.SqlPrompt.Metadata.Candidates;
using ZalriLio.SqlPrompt.Metadata.Engine;
using ZalriLio.SqlPrompt.Metadata.Metadata_Interfaces;
using ZalriLio.SqlPrompt.Metadata.ResourceCache;

namespace ZalriLio.SqlPrompt.Cache.Candidates
{
    // Index Candidate

    internal class IndexCandidate : QualifiableCandidateBase, IIndexCandidate
    {
        private readonly ITableCandidate _owner;

        public IndexCandidate(string name, ITableCandidate owner)
            : base(name)
        {
            _owner = owner;
            // Registration happens during construction, so every instance created is handed to the
            // table with no separate add step.
            _owner.AddIndex(this);
        }

        public override SqlPromptObjectType ObjectType => SqlPromptObjectType.Index;
        public override IDbObject Owner => _owner;

        public override Image GetImage()
        {
            return ResourceCache<Icons>.GetBitmap("IndexNormal");
        }

        public override IndexedCompletionFragment GetCompletionFragment(ICandidateCompleter completer, ICompletionContext context)
        {
            return completer.CompleteIndex(this, context);
        }
    }
}
