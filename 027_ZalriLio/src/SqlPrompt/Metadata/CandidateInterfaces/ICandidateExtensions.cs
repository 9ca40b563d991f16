/*
 * Walks a candidate's owner chain to find its server and database, then builds connection
 * properties or reads the server version from them. GetDatabaseAndServer is the shared walk. It
 * throws InvalidOperationException if the chain holds two databases or two servers, holds no
 * server, or holds no database for a candidate that is not itself a linked server.
 * IsOnLinkedServer makes its own walk and stops at the first database owner.
 */
namespace ZalriLio.SqlPrompt.Metadata.CandidateInterfaces
{
    using ZalriLio.SqlPrompt.Metadata.Engine;
    using ZalriLio.SQLPrompt.Utilities;
    using System;

    public static class ICandidateExtensions
    {
        [DoNotCaptureVariables]
        public static ConnectionProperties GetConnectionProperties(this ICandidate candidate)
        {
            IServerCandidate server;
            IDatabaseCandidate database;
            // The walk throws on a bad chain, so server is non-null after this call. Database can
            // be null only when the candidate is an ILinkedServerCandidate.
            GetDatabaseAndServer(candidate, out server, out database);

            // Starts from the properties parsed from the server's connection string, then replaces
            // the database with the one found in the owner chain.
            var connectionProperties = server.ConnectionCreator.GetConnectionPropertiesFromString(server.ConnectionString);
            if (database != null)
            {
                connectionProperties.Database = database.Name;
            }
            else
            {
                // Setting null here means a database named in the connection string is not carried
                // over for a linked-server candidate.
                connectionProperties.Database = null;
            }

            return connectionProperties;
        }

        [DoNotCaptureVariables]
        public static ServerVersion GetServerVersion(this ICandidate candidate)
        {
            IServerCandidate server;
            IDatabaseCandidate database;
            GetDatabaseAndServer(candidate, out server, out database);

            return server.ServerVersion;
        }

        [DoNotCaptureVariables]
        private static void GetDatabaseAndServer(ICandidate candidate, out IServerCandidate server, out IDatabaseCandidate database)
        {
            server = null;
            database = null;

            // The walk starts at the candidate itself, so a database or server candidate counts as
            // its own database or server.
            var currentCandidate = candidate;
            while (currentCandidate != null)
            {
                if (currentCandidate is IDatabaseCandidate)
                {
                    if (database != null)
                    {
                        throw new InvalidOperationException("Candidate has more than one database as its owner");
                    }
                    database = (IDatabaseCandidate)currentCandidate;
                }
                else if (currentCandidate is IServerCandidate)
                {
                    if (server != null)
                    {
                        throw new InvalidOperationException("Candidate has more than one server as its owner");
                    }
                    server = (IServerCandidate)currentCandidate;
                }
                currentCandidate = currentCandidate.OwnerCandidate;
            }
            if (server == null)
            {
                throw new InvalidOperationException("No server found for this candidate");
            }
            // Only the starting candidate's type is checked. A candidate that is merely owned by a
            // linked server still needs a database in its chain.
            if (!(candidate is ILinkedServerCandidate))
            {
                if (database == null)
                {
                    throw new InvalidOperationException("No database found for this candidate");
                }
            }
        }

        public static bool IsOnLinkedServer(this ICandidate candidate)
        {
            // Starts from the owner, not the candidate, so calling this on a database candidate
            // looks for a database above it. The first database found decides the answer:
            // IsDatabaseOnServer false means linked. Reaching the top of the chain without a
            // database throws.
            while (candidate.HasOwner)
            {
                candidate = candidate.OwnerCandidate;
                if (candidate is IDatabaseCandidate)
                {
                    return !((IDatabaseCandidate)candidate).IsDatabaseOnServer;
                }
            }
            throw new InvalidOperationException("Candidate does not have a database as parent");
        }
    }
}
