using ZalriLio.SqlPrompt.Cache.DatabaseConnections;
using ZalriLio.SqlPrompt.Metadata;
using ZalriLio.SqlPrompt.Metadata.Options;
using ZalriLio.SqlPrompt.Metadata.Candidates;
using ZalriLio.SqlPrompt.Metadata.CandidateInterfaces;
using ZalriLio.SqlPrompt.Metadata.CandidateCollections;
using ZalriLio.SqlPrompt.Metadata.Engine;
using System.Collections.Generic;
using ZalriLio.SqlPrompt.Metadata.Utils;

namespace ZalriLio.SqlPrompt.Cache.Candidates
{
    // Database candidate for one of the databases on a linked server. Its object definitions are read
    // through the linked server's syscomments view.

    internal class LinkedDatabaseCandidate : DatabaseCandidate, ILinkedDatabaseCandidate
    {
        private readonly IMetadataCacheOptions _cacheOptions;
        private readonly LinkedServerCandidate _owner;

        /// <summary>
        /// The base is given the linked server's owner, the local server, as server and connection
        /// source. Queries therefore run locally through the linked-server qualifier.
        /// </summary>
        public LinkedDatabaseCandidate(string name,
            string collation,
            LinkedServerCandidate candidate,
            IMetadataCacheOptions options)
        : base(name, collation, (IServerCandidate)candidate.Owner, options, new DatabaseConnectionFactory(options, (IServerCandidate)candidate.Owner)  )
        {
            _owner = candidate;
            // The qualifier prefix is "[linked].[db]." with a trailing dot, so appending
            // "dbo.syscomments" forms a four-part name.
            Qualifier = new LinkedServerQualifier(IdentifierNameUtils.BuildFullyQualifiedName(LinkedServerCandidate.Name, name) + ".");
            DefaultSchema = "dbo";
            _cacheOptions = options;
        }

        public LinkedServerQualifier Qualifier { get; }
        /// <summary>
        /// Always false, so trigger candidates here use CreationSQL instead of a server scripter.
        /// </summary>
        public override bool IsDatabaseOnServer => false;
        public override ServerVersion ServerVersion => _owner.ServerVersion;
        public override string GetScript(int objectId)
        {
            return _scriptRetriver.GetScript(objectId, Qualifier + "dbo.syscomments");
        }

        public ILinkedServerCandidate LinkedServerCandidate => _owner;
        /// <summary>
        /// Not cached at all while caching of linked servers is turned off in the options.
        /// </summary>
        protected override bool IsGreyListed => base.IsGreyListed || !_cacheOptions.CacheLinkedServers;

        protected override bool WaitForMasterDatabase()
        {
            // Needs both the local master database and the linked server's master database.
            return ServerOwner.WaitForMasterDatabase() && _owner.WaitForMasterDatabase();
        }

        protected override CandidateCollection<IColumnCandidate> GetDbColumns(IEnumerable<IColumnCandidate> tableColumns)
        {
            // Linked databases don't retrieve their columns this way
            return new CandidateCollection<IColumnCandidate>(false);
        }

        protected override void SetCorrectDatabaseName(ConnectionProperties connectionProperties)
        {
            // To meet IDatabaseCandidate interface, but this is a linked database, so keep the 
            // name that has already been set.
        }
    }
}
