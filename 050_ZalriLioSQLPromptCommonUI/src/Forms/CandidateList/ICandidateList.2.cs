/*
 * Reads a candidate list's selection as one item, an index or a list, and finds the highest match
 * for a filter string.
 */
using System.Collections.Generic;
using ZalriLio.SqlPrompt.Metadata.CandidateInterfaces;

namespace ZalriLio.SQLPrompt.CommonUI.Forms.CandidateList
{
    interface ICandidateList
    {
        bool IsMultiSelect();

        ICandidate GetSelectedItem();

        int GetSelectedItemIndex();

        IList<ICandidate> GetSelectedItems();

        ICandidate GetHighestMatchForFilter(string currentFilter);
    }
}
