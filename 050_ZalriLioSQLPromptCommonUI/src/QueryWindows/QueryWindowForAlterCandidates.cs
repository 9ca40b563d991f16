/*
 * Shows alter scripts for several candidates in one new query window whose title and connection
 * come from the first candidate. The candidates are copied to a list once so the sequence isn't
 * enumerated again. An empty set throws from First, and a scripting failure opens no window.
 */
using ZalriLio.SqlPrompt.Shell.Api;
using ZalriLio.SQLPrompt.CommonUI.Editor;
using ZalriLio.SqlPrompt.Metadata.CandidateInterfaces;
using System.Collections.Generic;
using System.Linq;

namespace ZalriLio.SQLPrompt.CommonUI.QueryWindows
{
    public class QueryWindowForAlterCandidates
    {
        private readonly IEnumerable<IAlterCandidate> _candidates;
        private readonly CandidateQueryWindow _candidateQueryWindow;

        public QueryWindowForAlterCandidates(IQueryWindowFactory queryWindowFactory, IEnumerable<IAlterCandidate> candidates)
        {
            _candidates = candidates.ToList();
            _candidateQueryWindow = new CandidateQueryWindow(queryWindowFactory, _candidates.First());
        }

        public void Show()
        {
            var script = CandidateScripter.ScriptCandidates(_candidates);
            _candidateQueryWindow.ShowQueryInNewWindow(script);
        }
    }
}
