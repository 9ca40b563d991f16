/*
 * Contract for a candidate list that reports single or multiple selection and finds the candidate
 * that best matches a filter string.
 */
using System.Collections.Generic;

using ZalriLio.SqlPrompt.Metadata.CandidateInterfaces;

namespace ZalriLio.SQLPrompt.CommonUI.Forms.CandidateList {
    internal interface ICandidateList {
        bool IsMultiSelect();
        ICandidate GetSelectedItem();
        IList<ICandidate> GetSelectedItems();
        ICandidate GetHighestMatchForFilter(string currentFilter);
    }
}
