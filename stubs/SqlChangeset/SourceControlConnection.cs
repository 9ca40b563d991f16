// Stand-in for ZalriLio.SqlChangeset.Common's SourceControlConnection, the link to the running
// SQL Changeset program, which can't be had here. Open() refuses as when that program is not
// running, so no connection is ever made; only the members that callers use are here.
using System;

namespace ZalriLio.SqlChangeset.Common
{
    public sealed class SourceControlConnection : IDisposable
    {
        private SourceControlConnection()
        {
        }

        public FormPositioning FormPositioning { get; private set; }

        public ChangeList ChangeList { get; private set; }

        public static SourceControlConnection Open()
        {
            throw new SourceControlConnectionException("SQL Changeset must be running to open a connection", null);
        }

        public void Dispose()
        {
        }
    }

    public sealed class FormPositioning
    {
        private FormPositioning()
        {
        }

        public void RefocusForm()
        {
        }
    }

    public sealed class ChangeList
    {
        private ChangeList()
        {
        }

        public void GetLatestVersion(string path)
        {
            throw new SourceControlConnectionException("SQL Changeset must be running to get latest version", null);
        }
    }

    [Serializable]
    public class SourceControlConnectionException : Exception
    {
        public SourceControlConnectionException(string message, Exception innerException)
            : base(message, innerException)
        {
        }
    }
}
