/*
 * Presents actions-list candidates through a collection view over one list that is filtered and
 * sorted in place. Setting Filter sorts that list with a comparer ranked by match quality and
 * refreshes the view, so the predicate hides non-matches. The current item then moves to the first
 * visible entry. Only prefix or partial matches stay visible, while the comparer also ranks word
 * matches.
 */
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Data;

namespace ZalriLio.SQLPrompt.CommonUI.Forms.ActionsList.ViewModels
{
    public class ActionsListWindowViewModel
    {
        public ICollectionView Candidates { get; set; }

        public string Filter
        {
            get => _filter;
            set
            {
                // Unchanged values are ignored, so setting the same filter does not re-sort or
                // move the selection.
                if (_filter != value)
                {
                    _filter = value;
                    SortCandidates();
                    // Moving to the first item after each change puts the selection on the
                    // highest-ranked visible candidate.
                    Candidates.MoveCurrentToFirst();
                }
            }
        }
        private string _filter = string.Empty;

        private readonly List<IActionsListCandidateViewModel> _orderedCandidates;

        public ActionsListWindowViewModel(IEnumerable<IActionsListCandidateViewModel> viewModels)
        {
            _orderedCandidates = viewModels.ToList();

            // The view wraps _orderedCandidates itself, so sorting that list in place and then
            // calling Refresh reorders what the view shows.
            Candidates = CollectionViewSource.GetDefaultView(_orderedCandidates);
            Candidates.Filter = o => FilterCandidates((IActionsListCandidateViewModel)o);


            SortCandidates();
            Candidates.MoveCurrentToFirst();
        }

        private bool FilterCandidates(IActionsListCandidateViewModel viewModel)
        {
            return viewModel.ActionsListCandidateData.IsPrefixMatch(_filter) || viewModel.ActionsListCandidateData.IsPartialMatch(_filter);
        }

        private void SortCandidates()
        {
            _orderedCandidates.Sort(new FilteredCandidateComparer(_filter));
            Candidates.Refresh();
        }

        //This class takes the filter into account when ordering. Filtered candidates are moved up the list.
        private class FilteredCandidateComparer : IComparer<IActionsListCandidateViewModel>
        {
            private readonly string _filter;

            public FilteredCandidateComparer(string filter)
            {
                _filter = filter;
            }

            /// <summary>
            /// Orders by filter rank descending, then candidate rank descending, then name ignoring
            /// case in the current culture. For example, a prefix match (rank 3) comes before a
            /// partial match (rank 1). Two prefix matches ranked 100 and 50 put the 100 first, and
            /// equal ranks fall back to alphabetical name.
            /// </summary>
            public int Compare(IActionsListCandidateViewModel x, IActionsListCandidateViewModel y)
            {
                var xRank = GetFilterRank(x);
                var yRank = GetFilterRank(y);
                if (xRank == yRank)
                    return x.ActionsListCandidateData.CandidateRank == y.ActionsListCandidateData.CandidateRank
                        ? string.Compare(x.ActionsListCandidateData.Name, y.ActionsListCandidateData.Name, System.StringComparison.CurrentCultureIgnoreCase)
                        : y.ActionsListCandidateData.CandidateRank - x.ActionsListCandidateData.CandidateRank;
                return yRank - xRank;
            }

            /// <summary>
            /// Checks run in the order prefix, word, partial, so a candidate matching in several
            /// ways gets its best rank: 3, 2, 1, or 0 for no match.
            /// </summary>
            private int GetFilterRank(IActionsListCandidateViewModel viewModel)
            {
                if (viewModel.ActionsListCandidateData.IsPrefixMatch(_filter))
                    return 3;
                if (viewModel.ActionsListCandidateData.IsWordMatch(_filter))
                    return 2;
                return viewModel.ActionsListCandidateData.IsPartialMatch(_filter) ? 1 : 0;
            }
        }
    }
}
