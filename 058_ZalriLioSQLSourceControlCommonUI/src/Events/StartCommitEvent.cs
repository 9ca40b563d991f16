/*
 * Message carrying a commit task and a database connection. It exposes the connection as
 * LiveDatabaseConnection to satisfy ILiveDatabaseConnection, and both values are set once in the
 * constructor.
 */
using ZalriLio.SQLSourceControl.Engine.Diff;
using ZalriLio.SQLSourceControl.Engine.Model.Comparison;

namespace ZalriLio.SQLSourceControl.CommonUI.Events
{
    public class StartCommitEvent : ILiveDatabaseConnection
    {
        public StartCommitEvent(IDatabaseConnection dbConnection, ICommitTask commit)
        {
            LiveDatabaseConnection = dbConnection;
            Commit = commit;
        }

        public ICommitTask Commit { get; }

        public IDatabaseConnection LiveDatabaseConnection { get; }
    }
}
