/*
 * Opens a new query window for a script about one candidate object. The window is titled with the
 * object's name, owner-qualified where it has an owner, and uses the candidate's connection
 * properties. A null or empty script opens nothing.
 */
using System;
using ZalriLio.SQLPrompt.CommonUI.Editor;
using ZalriLio.SqlPrompt.Metadata;
using ZalriLio.SqlPrompt.Metadata.CandidateInterfaces;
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
            if (string.IsNullOrEmpty(script))
                return;
            var connectionProperties = GetConnectionProperties();
            string title = GetTitle();
            _queryWindowFactory.OpenNewQueryWindow(script, title, connectionProperties);
        }

        private ConnectionProperties GetConnectionProperties()
        {
            // For an object on a linked server, connection properties with an empty Server are
            // passed instead of the candidate's own.
            if (_candidate.IsOnLinkedServer())
                return new ConnectionProperties {Server = String.Empty};
            return _candidate.GetConnectionProperties();
        }

        private string GetTitle()
        {
            if (_candidate.HasOwner == false)
                return _candidate.Name;
            // For example, owner dbo and name Orders give the title dbo.Orders; without an owner,
            // the title is just Orders.
            return String.Format("{0}.{1}", _candidate.OwnerCandidateName, _candidate.Name);
        }
    }
}
