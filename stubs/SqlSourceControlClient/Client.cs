// Stands in for ZalriLio.SqlSourceControl.Client (the source-control add-in's client library, another
// product's, not served here): the callbacks the add-in asks for repository credentials through, and
// the databases the add-in has linked to a repository. The add-in is not installed here: no database
// is linked.
using System.Collections.Generic;

namespace ZalriLio.SqlSourceControl.Client
{
    /// <summary>Asks the user for the credentials of a repository.</summary>
    public interface IAuthenticationCallbacks
    {
        bool TryGetAuthentication(string serverDescription, string initialUserName, out string userName, out string password);
    }

    /// <summary>A repository location as the add-in stores it: its XML and a readable description.</summary>
    public class RepositoryLocation
    {
        public RepositoryLocation(string xml, string description)
        {
            Xml = xml;
            Description = description;
        }

        public string Xml { get; }

        public string Description { get; }
    }

    /// <summary>A database the add-in has linked to a repository.</summary>
    public class SqlSourceControlLinkedDatabase
    {
        public string DatabaseName { get; set; }

        public string ServerAndInstanceName { get; set; }

        public RepositoryLocation ScriptsLocation { get; set; }

        public bool MigrationsV1Supported { get; set; }

        public bool MigrationsV1Enabled { get; set; }

        public RepositoryLocation MigrationsV1Location { get; set; }
    }

    /// <summary>The add-in's list of linked databases.</summary>
    public static class SqlSourceControlLinks
    {
        /// <summary>The add-in is not installed here, so nothing is linked.</summary>
        public static IReadOnlyList<SqlSourceControlLinkedDatabase> GetLinkedDatabases()
        {
            return new SqlSourceControlLinkedDatabase[0];
        }
    }
}
