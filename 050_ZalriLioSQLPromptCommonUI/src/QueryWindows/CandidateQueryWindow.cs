/*
 * Opens a script in a new query window titled after a candidate and connected like that candidate.
 * A null or empty script opens nothing, which is how a failed scripting attempt ends here without
 * a window. Candidates on a linked server get empty connection properties instead of their own.
 */
using ZalriLio.SQLPrompt.CommonUI.Editor;
using ZalriLio.SqlPrompt.Metadata.CandidateInterfaces;
using ZalriLio.SqlPrompt.Shell.Api;
using ZalriLio.SqlPrompt.Metadata.Engine;

namespace ZalriLio.SQLPrompt.CommonUI.QueryWindows
{
    internal class CandidateQueryWindow
    {
        private readonly IQueryWindowFactory _queryWindowFactory;
        private readonly ICandidate _candidate;

        public CandidateQueryWindow(IQueryWindowFactory queryWindowFactory, ICandidate candidate)
        {
            _queryWindowFactory = queryWindowFactory;
            _candidate = candidate;
        }

        public void ShowQueryInNewWindow(string script)
        {
            if (string.IsNullOrEmpty(script)) return;
            var connectionProperties = GetConnectionProperties();
            var title = GetTitle();
            _queryWindowFactory.OpenNewQueryWindow(script, title, connectionProperties);
        }

        private ConnectionProperties GetConnectionProperties()
        {
            return _candidate.IsOnLinkedServer()
                ? ConnectionProperties.Empty
                : _candidate.GetConnectionProperties();
        }

        /// <summary>
        /// A candidate with an owner gives owner.name, such as dbo.Orders; otherwise the title is
        /// just the name.
        /// </summary>
        private string GetTitle()
        {
            return _candidate.HasOwner ? $"{_candidate.OwnerCandidateName}.{_candidate.Name}" : _candidate.Name;
        }
    }
}
