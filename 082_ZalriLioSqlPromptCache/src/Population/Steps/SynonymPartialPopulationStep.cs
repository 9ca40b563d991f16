using System;
using System.Collections.Generic;
using System.Data;
using ZalriLio.SqlPrompt.Cache.Candidates;
using ZalriLio.SqlPrompt.Cache.Population.Steps.Queries;
using ZalriLio.SqlPrompt.Cache.Population.Steps.Queries.Objects;
using ZalriLio.SqlPrompt.Metadata.CandidateInterfaces;
using ZalriLio.SqlPrompt.Metadata.Metadata_Interfaces;

namespace ZalriLio.SqlPrompt.Cache.Population.Steps
{
    // This step is similar to `SynonymFullPopulationStep`, but focuses solely on synonyms without requiring full
    // type information about the target objects. This can be beneficial for performance, particularly in scenarios
    // like script execution or statement evaluation, where detailed target object information is not immediately necessary.
    internal sealed class SynonymPartialPopulationStep : IDatabasePopulationStep
    {
        private readonly IPopulationStepQueryFactory _queryFactory;
        private readonly IDatabaseCandidate _databaseCandidate;
        private readonly IDictionary<int, ISchemaCandidate> _schemas;
        private readonly IDictionary<int, IDbObject> _objects;

        public SynonymPartialPopulationStep(
            IPopulationStepQueryFactory queryFactory,
            IDatabaseCandidate databaseCandidate,
            IDictionary<int, ISchemaCandidate> schemas,
            IDictionary<int, IDbObject> objects
        )
        {
            _queryFactory = queryFactory;
            _databaseCandidate = databaseCandidate;
            _schemas = schemas;
            _objects = objects;
        }

        public string Name => "synonyms";

        // Populates the cache with relevant synonyms and their relationships, creating svalid 
        // `SynonymCandidate` objects and assigning them to their corresponding schema objects.
        // Returns the total count of synonyms processed.
        public long Populate(IDbCommand command)
        {
            // A single query with no base-type pass. Candidates are flagged as not fully
            // populated.
            var synonymsPartial = _queryFactory.CreateSynonymQuery().Execute(command);

            foreach (var synonymPartial in synonymsPartial)
            {
                _schemas.TryGetValue(synonymPartial.SchemaId, out var owner);
                var forwardingTarget = GetQualifiedSynonymReferencedName(synonymPartial.BaseName);
                var synonymCandidate = new SynonymCandidate(
                    synonymPartial.Name,
                    forwardingTarget,
                    owner,
                    _databaseCandidate,
                    cacheReferencedDatabase: false
                );

                // Every synonym is registered by id even when its schema is unknown. Such a
                // synonym is then reachable by id but not listed under any schema.
                _objects.Add(synonymPartial.Id, synonymCandidate);
                owner?.Candidates.Add(synonymCandidate);
            }

            return synonymsPartial.Count;
        }

        /// <summary>
        /// "[Synonym].dbo.T" becomes "dbo.T". Other names are returned unchanged.
        /// </summary>
        private static string GetQualifiedSynonymReferencedName(string baseName) =>
            baseName.StartsWith("[Synonym].")
                ? baseName.Substring("[Synonym].".Length)
                : baseName;
    }
}
