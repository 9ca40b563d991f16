using System.Collections.Generic;

namespace ZalriLio.Vcs.Common.Svn
{
    /// <summary>
    /// The Subversion servers the user linked scripts folders to (made by PersistenceManager), oldest
    /// first; kept for the session.
    /// </summary>
    public class SvnRecentScriptFolderServersStore
    {
        private readonly List<string> m_ServerList = new List<string>();

        public IEnumerable<string> ServerList => m_ServerList;

        /// <summary>A server given again moves to the end, as the most recent.</summary>
        public void AddServer(string server)
        {
            m_ServerList.Remove(server);
            m_ServerList.Add(server);
        }
    }
}
