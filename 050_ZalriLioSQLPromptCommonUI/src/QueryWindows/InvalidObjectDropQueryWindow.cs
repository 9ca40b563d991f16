/*
 * Shows drop scripts for a set of invalid objects in one new query window. The errors are copied
 * to a list once, so the first object, which supplies the window's title and connection, and the
 * script come from the same items. An empty set throws from First.
 */
using ZalriLio.SqlPrompt.Shell.Api;
using ZalriLio.SQLPrompt.CommonUI.Editor;
using ZalriLio.SqlPrompt.Engine.InvalidObjects;
using System.Collections.Generic;
using System.Linq;

namespace ZalriLio.SQLPrompt.CommonUI.QueryWindows
{
    public class InvalidObjectDropQueryWindow
    {
        private readonly IEnumerable<IObjectError> _errors;
        private readonly CandidateQueryWindow _candidateQueryWindow;

        public InvalidObjectDropQueryWindow(IQueryWindowFactory queryWindowFactory, IEnumerable<IObjectError> errors)
        {
            _errors = errors.ToList();
            _candidateQueryWindow = new CandidateQueryWindow(queryWindowFactory, _errors.First().Object);
        }

        public void Show()
        {
            var script = CandidateScripter.ScriptInvalidObjectDrop(_errors);
            _candidateQueryWindow.ShowQueryInNewWindow(script);
        }
    }
}
