/*
 * Produces column completion candidates for a database. It searches the database's own columns
 * through the given search strategy and, for a database other than master, appends master's
 * matching columns after them.
 */
using System.Collections.Generic;
using System.Linq;
using ZalriLio.SqlPrompt.Metadata.CandidateInterfaces;

namespace ZalriLio.SqlPrompt.Metadata.CandidateExpansion
{
    internal class ColumnExpander
    {
        private readonly IDatabaseCandidate m_Database;
        private readonly ISearchStrategy m_SearchStrategy;

        public ColumnExpander(IDatabaseCandidate database, ISearchStrategy searchStrategy)
        {
            m_Database = database;
            m_SearchStrategy = searchStrategy;
        }

        public IEnumerable<ICandidate> ExpandCandidates(SqlPromptObjectType type, QualifiedIdentifier identifier, bool fullColumnExpansion)
        {
            switch (type)
            {
                case SqlPromptObjectType.Column:
                    // Only Column is handled. A false fullColumnExpansion gives an empty sequence,
                    // while any other type gives null.
                    return fullColumnExpansion ? GetColumns(m_Database, identifier.Column) : Enumerable.Empty<ICandidate>();
            }
            return null;
        }

        private IEnumerable<ICandidate> GetColumns(IDatabaseCandidate databaseCandidate, string filter)
        {
            var primaryCandidates = m_SearchStrategy.GetCandidates(databaseCandidate.Columns, filter, SqlPromptObjectType.Column);

            var masterCandidate = databaseCandidate.ServerOwner.Candidates["master"];
            // Skipping the extra search when the current database is master avoids listing its
            // columns twice. The check is an ordinal, case-sensitive string comparison.
            if (masterCandidate != null && databaseCandidate.Name != "master")
            {
                var systemCandidates =
                    m_SearchStrategy.GetCandidates(masterCandidate.Columns, filter, SqlPromptObjectType.Column);
                return primaryCandidates.Concat(systemCandidates).Select(candidateLists => candidateLists);
            }
            return primaryCandidates;
        }
    }
}
