/*
 * Wraps an arbitrary candidate object with a rank, description and image for an actions list, and
 * answers filter-matching questions about it. If the wrapped object is an ICandidate, both the
 * name and every match test go to that object. Otherwise the stored Name is matched with the
 * WordBoundary helpers.
 */
using System.Drawing;

using ZalriLio.SqlPrompt.Metadata;
using ZalriLio.SqlPrompt.Metadata.CandidateInterfaces;

namespace ZalriLio.SQLPrompt.CommonUI.Forms.ActionsList
{
    public class ActionsListCandidateData
    {
        private readonly object _candidate;

        public int CandidateRank { get; }
        public string Name { get; }
        public string Description { get; }
        public Image Image { get; }

        /// <summary>
        /// Passes an empty name, so a candidate that is not an ICandidate gets an empty Name.
        /// </summary>
        public ActionsListCandidateData(object candidate, int candidateRank, string description, Image image)
            : this(candidate, "", candidateRank, description, image)
        {
        }

        public ActionsListCandidateData(object candidate, string name, int candidateRank, string description, Image image)
        {
            _candidate = candidate;
            // For an ICandidate, the name argument is ignored and RawName is used instead.
            Name = _candidate is ICandidate candidateItem ? candidateItem.RawName : name;
            CandidateRank = candidateRank;
            Description = description;
            Image = image;
        }

        /// <summary>
        /// For a candidate that is not an ICandidate, the filter is returned unchanged.
        /// </summary>
        public string GetRawFilter(string filter) 
            => _candidate is ICandidate candidateItem ? candidateItem.GetRawFilter(filter) : filter;

        public bool IsPrefixMatch(string filter)
            => _candidate is ICandidate candidateItem ? candidateItem.IsPrefixNameMatch(filter) : WordBoundary.IsPrefixMatch(Name, filter);

        public bool IsWordMatch(string filter)
            => _candidate is ICandidate candidateItem ? candidateItem.IsWordNameMatch(filter) : WordBoundary.IsWordBoundaryMatch(Name, filter, null);

        public bool IsPartialMatch(string filter)
            => _candidate is ICandidate candidateItem ? candidateItem.IsPartialNameMatch(filter) : WordBoundary.IsPartialMatch(Name, filter);
    }
}
