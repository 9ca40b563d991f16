/*
 * Chooses the population steps provider for a database. Databases on a linked server are logged
 * and get a linked-server provider, with a separate variant for Sql2000. All other databases are
 * matched on server version. The Azure V11, Azure V12 and default providers also receive the
 * synonym options, while the Sql2000 and PDW providers do not.
 */
using log4net;
using ZalriLio.SqlPrompt.Cache.Population.StepsProviders;
using ZalriLio.SqlPrompt.Core.Logging;
using ZalriLio.SqlPrompt.Metadata;
using ZalriLio.SqlPrompt.Metadata.CandidateInterfaces;
using ZalriLio.SqlPrompt.Metadata.Options;

namespace ZalriLio.SqlPrompt.Cache.Population
{
    class DatabasePopulatorStepsProviderFactory
    {
        private readonly IMetadataCacheOptions _options;
        private static readonly ILog s_Log = LogService.GetLogger(typeof(DatabasePopulatorStepsProviderFactory));

        public DatabasePopulatorStepsProviderFactory(IMetadataCacheOptions options)
        {
            _options = options;
        }

        public IDatabasePopulationStepsProvider GetStepsProvider(ServerVersion serverVersion, IDatabaseCandidate databaseCandidate)
        {
            // The linked-server test runs before the version switch, so a linked database never
            // receives one of the local-version providers.
            if (databaseCandidate is ILinkedDatabaseCandidate linkedDatabaseCandidate)
            {
                s_Log.Info(linkedDatabaseCandidate.QualifiedName + " is on a linked server");
                if (serverVersion == ServerVersion.Sql2000)
                    return new LinkedServer2000StepsProvider(linkedDatabaseCandidate);

                return new LinkedServerStepsProvider(linkedDatabaseCandidate);
            }

            switch (serverVersion)
            {
                case ServerVersion.Sql2000:
                    return new SqlServer2000StepsProvider(databaseCandidate);
                case ServerVersion.SqlAzureV11:
                    return new AzureV11StepsProvider(databaseCandidate, _options.SynonymsEnabled, _options.CacheSynonymDatabases);
                case ServerVersion.SqlAzureV12:
                    return new AzureV12StepsProvider(databaseCandidate, _options.SynonymsEnabled, _options.CacheSynonymDatabases);
                case ServerVersion.PDW:
                    return new PdwStepsProvider(databaseCandidate);
                // Any version not listed above falls back to the 2005-plus provider with the
                // synonym options.
                default:
                    return new SqlServer2005PlusStepsProvider(databaseCandidate, _options.SynonymsEnabled, _options.CacheSynonymDatabases);
            }
        }
    }
}
