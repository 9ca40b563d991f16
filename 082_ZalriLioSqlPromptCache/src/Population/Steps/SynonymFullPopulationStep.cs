using System;
using System.Collections.Generic;
using System.Data;
using ZalriLio.SqlPrompt.Cache.Candidates;
using ZalriLio.SqlPrompt.Cache.Population.Steps.Queries;
using ZalriLio.SqlPrompt.Cache.Population.Steps.Queries.Objects;
using ZalriLio.SqlPrompt.Metadata;
using ZalriLio.SqlPrompt.Metadata.CandidateInterfaces;
using ZalriLio.SqlPrompt.Metadata.Metadata_Interfaces;

namespace ZalriLio.SqlPrompt.Cache.Population.Steps
{
    // Represents a step in the database population process that retrieves and populates synonyms along with the
    // types of objects they reference in full detail.
    internal sealed class SynonymFullPopulationStep : IDatabasePopulationStep
    {
        private readonly IPopulationStepQueryFactory _queryFactory;
        private readonly IDatabaseCandidate _databaseCandidate;
        private readonly IDictionary<int, IDbObject> _objects;
        private readonly IDictionary<int, ISchemaCandidate> _schemas;

        public SynonymFullPopulationStep(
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

        // Populates synonyms here in-depth. To do this:
        // - Retrieves basic synonym definitions.
        // - Sets up candidate representations for the synonyms.
        // - Determines the precise references (for example, whether a synonym points to a table, view, or
        //   function) by querying the needed metadata.
        public long Populate(IDbCommand command)
        {
            // The first pass creates every candidate before any base types are read, so the second
            // pass can find each synonym by id in _objects.
            var synonymsFull = _queryFactory.CreateSynonymQuery().Execute(command);
            var synonyms = new Dictionary<int, ISynonymCandidate>();

            foreach (var synonymFull in synonymsFull)
            {
                var synonymCandidate = CreateSynonymCandidate(synonymFull);
                // Add throws on a duplicate id. Synonym ids must not collide with ids already
                // stored by earlier steps that share this map.
                _objects.Add(synonymFull.Id, synonymCandidate);
                synonyms.Add(synonymFull.Id, synonymCandidate);
            }

            // Base-type rows whose id is not a synonym in _objects are ignored by
            // SetSynonymBaseType.
            var synonymFullBaseTypes = _queryFactory.CreateSynonymFullBaseTypesQuery().Execute(command);

            foreach (var synonymFullBaseType in synonymFullBaseTypes)
            {
                SetSynonymBaseType(synonymFullBaseType);
            }

            // Schemas receive their synonyms only after the types are set, so a synonym is never
            // visible without its type.
            AddSynonymCandidates(synonyms);

            return synonyms.Count;
        }

        private SynonymCandidate CreateSynonymCandidate(Synonym synonym)
        {
            string GetQualifiedSynonymReferencedName(string baseName)
            {
                // A target of "[Synonym].dbo.T" becomes "dbo.T". Any other text is kept unchanged.
                return baseName.StartsWith("[Synonym].")
                    ? baseName.Substring("[Synonym].".Length)
                    : baseName;
            }

            // Leaves the owner null when the schema id is not in the cached schema map.
            _schemas.TryGetValue(synonym.SchemaId, out var owner);
            var forwardingTarget = GetQualifiedSynonymReferencedName(synonym.BaseName);
            return new SynonymCandidate(
                synonym.Name,
                forwardingTarget,
                owner,
                _databaseCandidate,
                true
            );
        }

        private void SetSynonymBaseType(SynonymFullBaseType synonymFullBaseType)
        {
            _objects.TryGetValue(synonymFullBaseType.Id, out var dbObject);
            if (!(dbObject is ISynonymCandidate synonym))
            {
                return;
            }

            // The codes are two-character object type values, with single letters padded by a
            // trailing space, so "U" without the space would fall to DanglingSynonym.
            switch (synonymFullBaseType.BaseType)
            {
                case ("U "):
                case ("S "):
                    synonym.SynonymType = SqlPromptObjectType.TableSynonym;
                    break;
                case ("P "):
                case ("X "):
                case ("PC"):
                    synonym.SynonymType = SqlPromptObjectType.ProcedureSynonym;
                    break;
                case ("V "):
                    synonym.SynonymType = SqlPromptObjectType.ViewSynonym;
                    break;
                case ("FN"):
                case ("FS"):
                case ("AF"):
                    synonym.SynonymType = SqlPromptObjectType.ScalarFunctionSynonym;
                    break;
                case ("TF"):
                case ("IF"):
                case ("FT"):
                    synonym.SynonymType = SqlPromptObjectType.TableValuedFunctionSynonym;
                    break;
                // Any unlisted type, such as a synonym to another synonym, becomes DanglingSynonym.
                default:
                    synonym.SynonymType = SqlPromptObjectType.DanglingSynonym;
                    break;
            }
        }

        private void AddSynonymCandidates(IDictionary<int, ISynonymCandidate> synonyms)
        {
            foreach (var synonymCandidate in synonyms.Values)
            {
                // Assumes every non-null owner is a schema candidate.
                var schema = (ISchemaCandidate) synonymCandidate.Owner;
                if (schema == null)
                {
                    continue;
                }
                schema.Candidates.Add(synonymCandidate);
            }
        }
    }
}
