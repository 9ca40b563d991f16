/*
 * Opens one query window with the alter scripts of all given candidates, titled and connected from
 * the first candidate; if scripting fails, an error dialog appears and no window opens.
 */
using System.Collections.Generic;
using System.Linq;
using ZalriLio.SQLPrompt.CommonUI.Editor;
using ZalriLio.SqlPrompt.Metadata.CandidateInterfaces;

namespace ZalriLio.SQLPrompt.CommonUI.QueryWindows
{
    public class QueryWindowForAlterCandidates
    {
        private readonly IEnumerable<IAlterCandidate> _candidates;
        private readonly CandidateQueryWindow _candidateQueryWindow;

        public QueryWindowForAlterCandidates(IQueryWindowFactory queryWindowFactory, IEnumerable<IAlterCandidate> candidates)
        {
            // ToList enumerates the input once, so scripting later sees the same candidates; an
            // empty sequence makes First throw in the constructor.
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
