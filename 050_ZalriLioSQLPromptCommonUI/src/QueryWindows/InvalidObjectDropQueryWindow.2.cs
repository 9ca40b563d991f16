/*
 * Opens a query window holding drop scripts for a set of invalid objects, taking the window's
 * title and connection from the first error's object.
 */
using System.Collections.Generic;
using System.Linq;
using ZalriLio.InvalidObjects;
using ZalriLio.SQLPrompt.CommonUI.Editor;
using ZalriLio.SqlPrompt.Metadata.CandidateInterfaces;

namespace ZalriLio.SQLPrompt.CommonUI.QueryWindows
{
    public class InvalidObjectDropQueryWindow
    {
        private readonly IEnumerable<IObjectError> _errors;
        private readonly CandidateQueryWindow _candidateQueryWindow;

        public InvalidObjectDropQueryWindow(IQueryWindowFactory queryWindowFactory, IEnumerable<IObjectError> errors)
        {
            // The errors are copied to a list once, so the script and First see the same items; an
            // empty sequence makes First throw here.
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
