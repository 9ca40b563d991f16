/*
 * Returns candidates for schema-scoped objects such as tables, views, procedures, functions and
 * types. GetSchemasToSearch first decides which schemas apply to the identifier.
 * GetSchemaCandidates then runs the search strategy in each schema and merges the per-schema
 * results with DbObjectComparer. Triggers are also searched at database level. An empty schema set
 * ends the search with an empty sequence, and an unlisted object type ends it with null.
 */
using System.Collections.Generic;
using System.Linq;
using ZalriLio.SqlPrompt.Metadata.Candidates;
using ZalriLio.SqlPrompt.Metadata.CandidateInterfaces;
using ZalriLio.SqlPrompt.Metadata.Utils;

namespace ZalriLio.SqlPrompt.Metadata.CandidateExpansion
{
    internal class SchemaLevelExpander
    {
        private readonly IDatabaseCandidate m_Database;
        private readonly ISearchStrategy m_SearchStrategy;

        public SchemaLevelExpander(IDatabaseCandidate database, ISearchStrategy searchStrategy)
        {
            m_Database = database;
            m_SearchStrategy = searchStrategy;
        }

        public IEnumerable<ICandidate> ExpandCandidates(SqlPromptObjectType type, QualifiedIdentifier identifier, 
            bool fullExpansion)
        {
            var schemas = GetSchemasToSearch(m_Database, type, identifier, fullExpansion);

            // No matching schema, for example a misspelled qualifier, yields an empty sequence
            // before the type is checked, so even an unlisted type gets empty rather than null
            // here.
            if (!schemas.Any())
                return Enumerable.Empty<ICandidate>();

            switch (type)
            {
                case SqlPromptObjectType.Table:
                case SqlPromptObjectType.StoredProcedure:
                case SqlPromptObjectType.View:
                case SqlPromptObjectType.Default:
                case SqlPromptObjectType.ScalarFunction:
                case SqlPromptObjectType.TableValuedFunction:
                case SqlPromptObjectType.Rule:
                case SqlPromptObjectType.TableSynonym:
                case SqlPromptObjectType.ViewSynonym:
                case SqlPromptObjectType.ProcedureSynonym:
                case SqlPromptObjectType.ScalarFunctionSynonym:
                case SqlPromptObjectType.TableValuedFunctionSynonym:
                case SqlPromptObjectType.DanglingSynonym:
                case SqlPromptObjectType.XmlSchemaCollection:
                case SqlPromptObjectType.Queue:
                case SqlPromptObjectType.DataType:
                case SqlPromptObjectType.Sequence:
                case SqlPromptObjectType.AggregateFunction:
                case SqlPromptObjectType.ClrDataType:
                    return GetSchemaCandidates(schemas, identifier, type);
                case SqlPromptObjectType.Trigger:
                    var triggers = GetSchemaCandidates(schemas, identifier, type);

                    var parentTriggers = m_SearchStrategy.GetCandidates(m_Database.Triggers, identifier.DbObject, type);

                    // Database-level triggers come first, followed by the merged schema triggers.
                    // identifier.DbObject is passed here without the null-to-empty substitution
                    // used in GetSchemaCandidates.
                    return parentTriggers.Concat(triggers);
            }
            return null;
        }

        private IEnumerable<ICandidate> GetSchemaCandidates(IEnumerable<ISchemaCandidate> schemas, 
            QualifiedIdentifier identifier, SqlPromptObjectType type)
        {
            var candidateLists = schemas.Select(schema => m_SearchStrategy.GetCandidates(schema.Children, 
                (identifier.DbObject ?? string.Empty), type));
            return LazyListUtils.Merge(candidateLists, DbObjectComparer.Instance);
        }

        private static IList<ISchemaCandidate> GetSchemasToSearch(IDatabaseCandidate databaseCandidate, SqlPromptObjectType type,
            QualifiedIdentifier identifier, bool fullExpansion)
        {
            IList<ISchemaCandidate> schemasToSearch;
            
            // Listing all schemas needs Schema and Database to be null, not empty. An empty Schema
            // string with fullExpansion falls through to the dbo branch.
            if (identifier.Schema == null && fullExpansion && identifier.Database == null)
            {
                // ToList copies the schema references, so removing sys below leaves the database's
                // own collection untouched.
                schemasToSearch = databaseCandidate.Schemas.Cast<ISchemaCandidate>().ToList();

                if (type != SqlPromptObjectType.DataType && type != SqlPromptObjectType.ClrDataType)
                {
                    // Objects in sys, except for datatypes, must be explicitly qualified
                    var sysSchema = databaseCandidate.Children.Find("sys", SqlPromptObjectType.Schema) as ISchemaCandidate;
                    if (sysSchema != null)
                    {
                        schemasToSearch.Remove(sysSchema);
                    }
                }
            }
            else if (string.IsNullOrEmpty(identifier.Schema))
            {
                // With no schema named, unqualified names resolve in dbo, and data types also in
                // sys. For example, a Table named without a schema searches only dbo.
                schemasToSearch = new List<ISchemaCandidate>();
                var dbo = databaseCandidate.Children.Find("dbo", SqlPromptObjectType.Schema) as ISchemaCandidate;
                if (dbo != null)
                {
                    schemasToSearch.Add(dbo);
                }

                if (type == SqlPromptObjectType.DataType || type == SqlPromptObjectType.ClrDataType)
                {
                    var sys = databaseCandidate.Children.Find("sys", SqlPromptObjectType.Schema) as ISchemaCandidate;
                    if (sys != null)
                    {
                        schemasToSearch.Add(sys);
                    }
                }
            }
            else
            {
                // An explicit schema restricts the search to that one schema. If it does not
                // exist, the list stays empty and ExpandCandidates returns no candidates.
                schemasToSearch = new List<ISchemaCandidate>();
                var candidateSchema = databaseCandidate.Children.Find(identifier.Schema, SqlPromptObjectType.Schema) as ISchemaCandidate;
                if (candidateSchema != null)
                {
                    schemasToSearch.Add(candidateSchema);
                }
            }
            
            return schemasToSearch;
        }
    }
}
