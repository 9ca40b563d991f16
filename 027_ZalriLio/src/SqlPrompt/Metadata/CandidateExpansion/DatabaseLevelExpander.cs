/*
 * Resolves which database an identifier refers to and returns candidates for database-scoped
 * object kinds through the configured search strategy. ExpandCandidates uses the explicitly named
 * database or falls back to the default one and records it in Database. It returns nothing until
 * both the default and the target database are loaded. Two helpers fetch system functions, either
 * from the database's sys schema or from master's system_function_schema.
 */
using System.Collections.Generic;
using System.Linq;
using ZalriLio.SqlPrompt.Metadata.CandidateInterfaces;

namespace ZalriLio.SqlPrompt.Metadata.CandidateExpansion
{
    internal class DatabaseLevelExpander
    {
        /// <summary>
        /// Each ExpandCandidates call that gets past the loaded check sets this as a side effect.
        /// It holds the resolved database, or null when the named database is unknown.
        /// </summary>
        public IDatabaseCandidate Database { get; private set; }
        private readonly IDatabaseCandidate m_DefaultDatabaseCandidate;
        private readonly ISearchStrategy m_SearchStrategy;

        public DatabaseLevelExpander(IDatabaseCandidate defaultDatabaseCandidate,
            ISearchStrategy searchStrategy)
        {
            m_DefaultDatabaseCandidate = defaultDatabaseCandidate;
            m_SearchStrategy = searchStrategy;
        }

        public IEnumerable<ICandidate> ExpandCandidates(SqlPromptObjectType type, QualifiedIdentifier identifier)
        {
            // When the default database is not loaded yet, the call returns early and Database
            // keeps its previous value.
            if (!m_DefaultDatabaseCandidate.IsLoaded)
                return Enumerable.Empty<ICandidate>();

            var server = m_DefaultDatabaseCandidate.ServerOwner;

            Database = string.IsNullOrEmpty(identifier.Database) ? m_DefaultDatabaseCandidate : server.Candidates[identifier.Database];

            if (Database == null)
                return Enumerable.Empty<ICandidate>();
            
            if (!Database.IsLoaded)
            {
                // Triggers a load and returns empty for now. Results come only from a later call,
                // once IsLoaded reports true.
                Database.Load();
                return Enumerable.Empty<ICandidate>();
            }
            
            // Each kind filters by a different part of the identifier: Schema by
            // identifier.Schema, Index by identifier.Column, and the rest by identifier.DbObject.
            // Kinds not listed return null.
            switch (type)
            {
                case SqlPromptObjectType.Schema:
                    return m_SearchStrategy.GetCandidates(Database.Children, identifier.Schema, type);
                case SqlPromptObjectType.User:
                    return m_SearchStrategy.GetCandidates(Database.DatabaseUsers, identifier.DbObject, type);
                case SqlPromptObjectType.Role:
                    return m_SearchStrategy.GetCandidates(Database.Roles, identifier.DbObject, type);
                case SqlPromptObjectType.ColColTableDefinedFunction:
                    return ExpandColColFunction(Database, identifier);
                case SqlPromptObjectType.MasterScalarFunction:
                    // MasterScalarFunction is searched as ScalarFunction inside master's system
                    // function schema.
                    return ExpandSystemFunctionSchema(Database, identifier, SqlPromptObjectType.ScalarFunction);
                case SqlPromptObjectType.Index:
                    return m_SearchStrategy.GetCandidates(Database.Indexes, identifier.Column, SqlPromptObjectType.Index);
                case SqlPromptObjectType.Service:
                    return m_SearchStrategy.GetCandidates(Database.Services, identifier.DbObject, type);
                case SqlPromptObjectType.Contract:
                    return m_SearchStrategy.GetCandidates(Database.Contracts, identifier.DbObject, type);
                case SqlPromptObjectType.MessageType:
                    return m_SearchStrategy.GetCandidates(Database.MessageTypes, identifier.DbObject, type);
                case SqlPromptObjectType.Route:
                    return m_SearchStrategy.GetCandidates(Database.Routes, identifier.DbObject, type);
                case SqlPromptObjectType.Filegroup:
                    return m_SearchStrategy.GetCandidates(Database.Filegroups, identifier.DbObject, type);
            }
            return null;
        }

        private IEnumerable<ICandidate> ExpandColColFunction(IDatabaseCandidate databaseCandidate, QualifiedIdentifier identifier)
        {
            // Find looks up by name only, with no type check. The cast then keeps the result only
            // if it is a schema.
            var systemSchemaCandidate = databaseCandidate.Children.Find("sys") as ISchemaCandidate;
            if (systemSchemaCandidate != null)
                return m_SearchStrategy.GetCandidates(systemSchemaCandidate.Children, identifier.DbObject, SqlPromptObjectType.TableValuedFunction);
            
            // Without a sys schema, table-valued functions come from master's
            // system_function_schema instead.
            return ExpandSystemFunctionSchema(databaseCandidate, identifier, SqlPromptObjectType.TableValuedFunction);
        }

        private IEnumerable<ICandidate> ExpandSystemFunctionSchema(IDatabaseCandidate databaseCandidate, QualifiedIdentifier identifier,
            SqlPromptObjectType type)
        {
            // The result is empty when either master or its system_function_schema schema is
            // missing.
            var masterDatabase = databaseCandidate.ServerOwner.Children.Find("master", SqlPromptObjectType.Database);
            if (masterDatabase != null)
            {
                var functionSchema = masterDatabase.Children.Find("system_function_schema", SqlPromptObjectType.Schema) as ISchemaCandidate;
                if (functionSchema != null)
                {
                    return m_SearchStrategy.GetCandidates(functionSchema.Children, identifier.DbObject, type);
                }
            }

            return Enumerable.Empty<ICandidate>();
        }
    }
}
