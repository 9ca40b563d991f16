using System;
using System.Collections.Generic;
using System.Data;
using ZalriLio.SqlPrompt.Cache.Candidates;
using ZalriLio.SqlPrompt.Cache.Filtering;
using ZalriLio.SqlPrompt.Cache.Population.Steps.Queries;
using ZalriLio.SqlPrompt.Cache.Population.Steps.Queries.Objects;
using ZalriLio.SqlPrompt.Metadata;
using ZalriLio.SqlPrompt.Metadata.CandidateInterfaces;

namespace ZalriLio.SqlPrompt.Cache.Population.Steps
{
    // Provides a specific implementation of `IDatabasePopulationStep` for populating the cache with schemas.
    internal sealed class SchemaPopulationStep : IDatabasePopulationStep
    {
        private readonly IPopulationStepQueryFactory _queryFactory;
        private readonly ISchemaFilteringSqlConditionGenerator _filter;
        private readonly IDatabaseCandidate _databaseCandidate;
        private readonly IDictionary<int, ISchemaCandidate> _schemas;
        private readonly Func<string, ISchemaCandidate> _findMasterSchema;

        public SchemaPopulationStep(
            IPopulationStepQueryFactory queryFactory,
            ISchemaFilteringSqlConditionGenerator filter,
            IDatabaseCandidate databaseCandidate,
            IDictionary<int, ISchemaCandidate> schemas,
            Func<string, ISchemaCandidate> findMasterSchema
        )
        {
            _queryFactory = queryFactory;
            _filter = filter;
            _databaseCandidate = databaseCandidate;
            _schemas = schemas;
            _findMasterSchema = findMasterSchema;
        }

        /// <summary>
        /// Default lookup finds shared schemas in the "master" database candidate of the same
        /// server.
        /// </summary>
        public SchemaPopulationStep(
            IPopulationStepQueryFactory queryFactory,
            ISchemaFilteringSqlConditionGenerator filter,
            IDatabaseCandidate databaseCandidate,
            IDictionary<int, ISchemaCandidate> schemas
        ) : this(
            queryFactory,
            filter,
            databaseCandidate,
            schemas,
            x => DefaultFindMasterSchema(x, databaseCandidate.ServerOwner)
        )
        {
        }

        public string Name => "schemas";

        // Populates the cache with relevant schemas and their relationships. This is specifically for non-master
        // databases, where the sys and INFORMATION_SCHEMA schemas are shared with the master database.
        public long Populate(IDbCommand command)
        {
            // The filter SQL is passed as a callback, so the factory's query decides whether and
            // when it is built.
            var query = _queryFactory.CreateSchemaQuery(GetSchemaFilterSql);
            var schemas = query.Execute(command);

            foreach (var schema in schemas)
            {
                // sys and INFORMATION_SCHEMA are special catalogue schemas that live in the master DB but are
                // shared with all other DBs.  We don't want to add a separate sys/INFORMATION_SCHEMA object for
                // every database - drown in memory - so we use the one found in the master DB.  However, we still
                // want these schemas present in the non-master DB, because we need to use things like sys.tables in
                // script execution plans.
                ISchemaCandidate matchingSchema = null;

                // The master database always gets its own sys and INFORMATION_SCHEMA candidates,
                // because there is no other database to borrow them from.
                if (_databaseCandidate.Name != "master")
                {
                    if (schema.Name == "sys" || schema.Name == "INFORMATION_SCHEMA")
                    {
                        matchingSchema = _findMasterSchema(schema.Name);
                    }
                }

                // No luck finding this, or it's not a special schema. Create a new one.
                if (matchingSchema == null)
                {
                    matchingSchema = new SchemaCandidate(schema.Name, _databaseCandidate);
                }

                // Keyed by schema id for the later steps that resolve owners. Add throws if an id
                // repeats, so this step must run once per dictionary. For example, sys with id 4
                // in a user database maps to master's shared candidate.
                _schemas.Add(schema.Id, matchingSchema);
            }

            return schemas.Count;
        }

        private string GetSchemaFilterSql()
        {
            var serverName = _databaseCandidate.ServerOwner.Name;
            var databaseName = _databaseCandidate.Name;
            // Filters on the "name" column of the schema query for this server and database.
            return _filter.GetSqlFilterWhereClause(serverName, databaseName, "name");
        }

        /// <summary>
        /// Returns null when master has no schema of that name or the match is not a schema. The
        /// caller then creates a local candidate.
        /// </summary>
        private static ISchemaCandidate DefaultFindMasterSchema(string name, IServerCandidate serverOwner) => serverOwner
            .Candidates["master"]
            .Children
            .Find(name, SqlPromptObjectType.Schema) as ISchemaCandidate;
    }
}
