/*
 * Collects the metadata read for one database: a default schema, a description, eleven candidate
 * collections and a flat sequence of columns. The constructor builds every collection with the
 * same case-sensitivity flag. The scalar values and the column sequence change only through the
 * Set methods. Order asks most of the collections to order their contents.
 */
using ZalriLio.SqlPrompt.Metadata.Utils;
using ZalriLio.SqlPrompt.Metadata.CandidateInterfaces;
using System.Collections.Generic;
using ZalriLio.SqlPrompt.Metadata.CandidateCollections;

namespace ZalriLio.SqlPrompt.Cache.Population
{
    internal sealed class DatabasePopulationResult
    {
        /// <summary>
        /// Starts as "dbo" from the constructor and stays so unless SetDefaultSchema is called; a
        /// null passed there is stored as is.
        /// </summary>
        public string DefaultSchema { get; private set; }

        /// <summary>
        /// Null until SetDatabaseDescription is called.
        /// </summary>
        public string DatabaseDescription { get; private set; }

        public ICandidateCollection<ISchemaCandidate> Schemas { get; }

        public ICandidateCollection<IIndexCandidate> Indexes { get; }

        public ICandidateCollection<ITriggerCandidate> DatabaseTriggers { get; }

        public ICandidateCollection<IRoleCandidate> DatabaseRoles { get; }

        /// <summary>
        /// Uses the same role candidate type as DatabaseRoles but is kept in a separate collection.
        /// </summary>
        public ICandidateCollection<IRoleCandidate> ServerRoles { get; }

        public ICandidateCollection<IDatabaseUserCandidate> Users { get; }

        public ICandidateCollection<IContractCandidate> Contracts { get; }

        public ICandidateCollection<IServiceCandidate> Services { get; }

        public ICandidateCollection<IMessageTypeCandidate> MessageTypes { get; }

        public ICandidateCollection<IRouteCandidate> Routes { get; }

        public ICandidateCollection<IFilegroupCandidate> FileGroups { get; }

        /// <summary>
        /// Starts as an empty list; SetColumns replaces the reference with the sequence it is
        /// given.
        /// </summary>
        public IEnumerable<IColumnCandidate> Columns { get; private set; }

        /// <summary>
        /// caseSensitive is passed to every candidate collection's constructor, so all eleven
        /// collections get the same flag.
        /// </summary>
        public DatabasePopulationResult(bool caseSensitive)
        {
            this.DefaultSchema = "dbo";
            this.Schemas = new CandidateCollection<ISchemaCandidate>(caseSensitive);
            this.Indexes = new CandidateCollection<IIndexCandidate>(caseSensitive);
            this.DatabaseTriggers = new CandidateCollection<ITriggerCandidate>(caseSensitive);
            this.DatabaseRoles = new CandidateCollection<IRoleCandidate>(caseSensitive);
            this.ServerRoles = new CandidateCollection<IRoleCandidate>(caseSensitive);
            this.Users = new CandidateCollection<IDatabaseUserCandidate>(caseSensitive);
            this.Contracts = new CandidateCollection<IContractCandidate>(caseSensitive);
            this.Services = new CandidateCollection<IServiceCandidate>(caseSensitive);
            this.MessageTypes = new CandidateCollection<IMessageTypeCandidate>(caseSensitive);
            this.Routes = new CandidateCollection<IRouteCandidate>(caseSensitive);
            this.FileGroups = new CandidateCollection<IFilegroupCandidate>(caseSensitive);
            this.Columns = new List<IColumnCandidate>();
        }

        public void SetDefaultSchema(string defaultSchema)
        {
            this.DefaultSchema = defaultSchema;
        }

        public void SetDatabaseDescription(string description)
        {
            this.DatabaseDescription = description;
        }

        public void SetColumns(IEnumerable<IColumnCandidate> columns)
        {
            this.Columns = columns;
        }

        /// <summary>
        /// Calls Order on nine of the collections; Schemas, FileGroups and Columns are not passed
        /// through it here.
        /// </summary>
        public void Order()
        {
            this.Indexes.Order();
            this.DatabaseRoles.Order();
            this.ServerRoles.Order();
            this.Users.Order();
            this.DatabaseTriggers.Order();
            this.Services.Order();
            this.Contracts.Order();
            this.MessageTypes.Order();
            this.Routes.Order();
        }
    }
}
