using System;
using ZalriLio.SQLPrompt.Utilities;

namespace ZalriLio.SqlPrompt.Metadata.Engine
{
    /// <summary>
    /// Thrown if we cannot connect to a database successfully.
    /// </summary>
    [DoNotCaptureFields]
    public sealed class CouldNotConnectToDatabaseException : Exception
    {
        /// <summary>
        /// The error message for <see cref="CouldNotConnectToDatabaseException"/>.
        /// </summary>
        private const string CouldNotConnectMessageFormat = "Could not connect to [{0}].[{1}]";

        /// <summary>
        /// Backing field for <see cref="Server"/>.
        /// </summary>
        private readonly string m_Server;

        /// <summary>
        /// Backing field for <see cref="Database"/>.
        /// </summary>
        private readonly string m_Database;

        /// <summary>
        /// Initializes a new instance of the <see cref="CouldNotConnectToDatabaseException"/> class.
        /// </summary>
        /// <param name="server">The name of the server we tried to connect to.</param>
        /// <param name="database">The name of the database we tried to connect to.</param>
        public CouldNotConnectToDatabaseException(string server, string database)
            : base(string.Format(CouldNotConnectMessageFormat, server, database))
        {
            m_Server = server;
            m_Database = database;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="CouldNotConnectToDatabaseException"/> class.
        /// </summary>
        /// <param name="server">The name of the server we tried to connect to.</param>
        /// <param name="database">The name of the database we tried to connect to.</param>
        /// <param name="innerException">
        /// The exception that was thrown when we tried to connect to the
        /// database.
        /// </param>
        [DoNotCaptureVariables]
        public CouldNotConnectToDatabaseException(string server, string database, Exception innerException)
            : base(string.Format(CouldNotConnectMessageFormat, server, database), innerException)
        {
            m_Server = server;
            m_Database = database;
        }

        /// <summary>
        /// Gets the name of the database we tried to connect to.
        /// </summary>
        public string Database
        {
            get { return m_Database; }
        }

        /// <summary>
        /// Gets the name of the server we tried to connect to.
        /// </summary>
        public string Server
        {
            get { return m_Server; }
        }
    }
}
