/*
 * Returns server-scoped candidates, such as global variables, linked servers, collations, logins
 * and databases, by running the search strategy over the matching collection of the server.
 */
using System.Collections.Generic;
using System.Linq;
using ZalriLio.SqlPrompt.Metadata.CandidateInterfaces;

namespace ZalriLio.SqlPrompt.Metadata.CandidateExpansion
{
    internal class ServerLevelExpander
    {
        private readonly IServerCandidate m_Server;
        private readonly ISearchStrategy m_SearchStrategy;

        public ServerLevelExpander(IServerCandidate server, ISearchStrategy searchStrategy)
        {
            m_Server = server;
            m_SearchStrategy = searchStrategy;
        }

        public IEnumerable<ICandidate> GetServerCandidates(QualifiedIdentifier identifier, SqlPromptObjectType type)
        {
            // Each kind filters by a different identifier part: global variables by Database,
            // linked servers and collations by Server, and logins by DbObject. Unlisted kinds
            // return null.
            switch (type)
            {
                case SqlPromptObjectType.ScalarVariable:
                    return m_SearchStrategy.GetCandidates(m_Server.GlobalVariables, identifier.Database, type);
                case SqlPromptObjectType.LinkedServer:
                    return m_SearchStrategy.GetCandidates(m_Server.LinkedServers, identifier.Server, type);
                case SqlPromptObjectType.Collation:
                    return m_SearchStrategy.GetCandidates(m_Server.Collations, identifier.Server, type);
                case SqlPromptObjectType.Login:
                    return m_SearchStrategy.GetCandidates(m_Server.Logins, identifier.DbObject, type);
                case SqlPromptObjectType.Database:
                    // Databases are offered only when no server part is given, so a
                    // server-qualified name lists none from this server.
                    return string.IsNullOrEmpty(identifier.Server)
                               ? m_SearchStrategy.GetCandidates(m_Server.Candidates, identifier.Database, type)
                               : Enumerable.Empty<ICandidate>();
            }
            return null;
        }
    }
}
