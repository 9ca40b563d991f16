/*
 * Wraps one action-list entry (any object plus rank, description and image) and answers filter
 * queries for it. When the wrapped object implements ICandidate, the name and every match check
 * defer to it; otherwise the stored Name is tested with WordBoundary's prefix, word-boundary and
 * partial matchers.
 */
using ZalriLio.SqlPrompt.Metadata.CandidateInterfaces;
using System.Drawing;
using ZalriLio.SqlPrompt.Metadata;

namespace ZalriLio.SQLPrompt.CommonUI.Forms.ActionsList
{
    public class ActionsListCandidateData
    {
        private readonly object _candidate;

        public int CandidateRank { get; }
        public string Name { get; }
        public string Description { get; }
        public Image Image { get; }

        public ActionsListCandidateData(object candidate, int candidateRank, string description, Image image)
            : this(candidate, "", candidateRank, description, image)
        {
        }

        public ActionsListCandidateData(object candidate, string name, int candidateRank, string description, Image image)
        {
            _candidate = candidate;
            
            // An ICandidate's RawName wins, so the name argument is ignored for such candidates.
            Name = _candidate is ICandidate candidateWithName ? candidateWithName.RawName : name;
            
            CandidateRank = candidateRank;
            Description = description;
            Image = image;
        }

        /// <summary>
        /// Non-ICandidate entries return the filter unchanged.
        /// </summary>
        public string GetRawFilter(string filter)
        {
            if (_candidate is ICandidate candidate)
                return candidate.GetRawFilter(filter);

            return filter;
        }

        /// <summary>
        /// The three match methods share one dispatch: ICandidate's own name matcher first,
        /// otherwise the matching WordBoundary check on Name.
        /// </summary>
        public bool IsPrefixMatch(string filter)
        {
            if (_candidate is ICandidate candidate)
                return candidate.IsPrefixNameMatch(filter);

            return WordBoundary.IsPrefixMatch(Name, filter);
        }

        public bool IsWordMatch(string filter)
        {
            if (_candidate is ICandidate candidate)
                return candidate.IsWordNameMatch(filter);

            return WordBoundary.IsWordBoundaryMatch(Name, filter);
        }

        public bool IsPartialMatch(string filter)
        {
            if (_candidate is ICandidate candidate)
                return candidate.IsPartialNameMatch(filter);

            return WordBoundary.IsPartialMatch(Name, filter);
        }
    }
}
