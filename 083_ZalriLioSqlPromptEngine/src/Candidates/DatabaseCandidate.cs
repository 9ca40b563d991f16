using System;

using ZalriLio.SqlPrompt.SQL;

namespace ZalriLio.SqlPrompt.Engine.Candidates
{
    /// <summary>
    /// Database on a given server; Name, CompletionName and CompletionText all give the database
    /// name.
    /// </summary>
    public class DatabaseCandidate : AbstractCandidate
    {
        private String m_server;

        private SqlServerVersion m_version;

        private String m_database;

        private SQLDatabaseStatus m_status;

        /// <summary>
        /// <see cref="DatabaseCandidate"/> may only be instantiated internally.
        /// </summary>
        /// <param name="server">Server name.</param>
        /// <param name="version">Server version.</param>
        /// <param name="database">Database name.</param>
        internal DatabaseCandidate(String server, SqlServerVersion version, String database)
        {
            // Server and database names are required, but version and status are not checked;
            // without a status argument, Status keeps its default enum value.
            if (null == server)
                throw new ArgumentNullException("server");

            if (null == database)
                throw new ArgumentNullException("database");

            m_server = server;
            m_version = version;
            m_database = database;
        }

        internal DatabaseCandidate(String server, SqlServerVersion version, String database, SQLDatabaseStatus status)
            : this(server, version, database)
        {
            m_status = status;
        }

        /// <summary>
        /// Name of this database.
        /// </summary>
        public override String Name
        {
            get { return m_database; }
        }

        /// <summary>
        /// See <see cref="ICandidate.HasOwner"/>.
        /// </summary>
        public override Boolean HasOwner
        {
            get { return false; }
        }

        /// <summary>
        /// See <see cref="ICandidate.Owner"/>.
        /// </summary>
        public override String Owner
        {
            get { return null; }
        }

        /// <summary>
        /// Gets the database name.
        /// </summary>
        public override String CompletionName
        {
            get { return m_database; }
        }

        /// <summary>
        /// Gets the database name.
        /// </summary>
        public override String CompletionText
        {
            get { return m_database; }
        }

        /// <summary>
        /// Gets the global SQL prompt object type.
        /// </summary>
        public override SqlPromptObjectType ObjectType
        {
            get { return SqlPromptObjectType.Database; }
        }

        /// <summary>
        /// Object is never a system object.
        /// </summary>
        public override Boolean IsSystemObject
        {
            get { return false; }
        }

        public String ServerName
        {
            get { return m_server; }
        }

        public SqlServerVersion ServerVersion
        {
            get { return m_version; }
        }

        public SQLDatabaseStatus Status
        {
            get { return m_status; }
        }
    }
}
