namespace ZalriLio.SqlPrompt.Metadata.CandidateExpansion
{
    using ZalriLio.SqlPrompt.Metadata.CandidateInterfaces;
    using System.Collections.Generic;
    using System.Diagnostics;
    using System.Linq;

    /// <summary>
    /// Expands an identifier into a set of candidate objects.
    /// I.e. works out which objects on the server the user has referenced.
    /// </summary>
    /// <remarks>
    /// This class is lucky it can take advantage of some simple fixed [0, 3]
    /// which combined with very simple or no recursions makes the whole
    /// thing rather simple.
    /// </remarks>
    internal class IdentifierToCandidateExpander
    {
        private readonly IDatabaseCandidate m_DatabaseCandidate;

        public IdentifierToCandidateExpander(IDatabaseCandidate databaseCandidate)
        {
            this.m_DatabaseCandidate = databaseCandidate;
        }

        /// <summary>
        /// Finds the closest candidate match (tries an exact match, if that can't be resolved
        /// tries for the closest match that's shorter than <paramref name="identifier"/>)
        /// </summary>
        /// <param name="identifier">The identifier to expand.</param>
        /// <param name="type">The candidate type of the identifier.</param>
        /// <param name="fullExpansion">
        /// If true provide all possible matches
        /// (e.g. providing all possible table matches if given column=table.column)
        /// </param>
        /// <returns>A set of best matching candidates.</returns>
        public ICandidate Find(QualifiedIdentifier identifier, SqlPromptObjectType type, bool fullExpansion)
        {
            // Only the first match of an exact search is returned, or null if there is none; all
            // columns are always expanded here.
            return GetCandidates(identifier, type, new ExactMatch(), fullExpansion, true).FirstOrDefault();
        }

        /// <summary>
        /// Expands the specified candidate into a set of matching candidates.
        /// </summary>
        /// <param name="identifier">The identifier to expand.</param>
        /// <param name="type">The candidate type of the identifier.</param>
        /// <param name="fullExpansion">
        /// If true provide all possible matches
        /// (e.g. providing all possible table matches if given column=table.column)
        /// </param>
        /// <returns>A set of matching candidates.</returns>
        public IEnumerable<ICandidate> Expand(QualifiedIdentifier identifier, SqlPromptObjectType type, bool fullExpansion, bool fullColumnExpansion)
        {
            // Partial matching can return several candidates from the first level that resolves.
            return GetCandidates(identifier, type, new PartialMatch(), fullExpansion, fullColumnExpansion);
        }

        /// <summary>
        /// Gets a set of candidates matching given identifier.
        /// </summary>
        /// <remarks>
        /// If no matches are made at the current hierarchy level
        /// the next level is tried (i.e. server level -> database level -> schema level).
        ///
        /// This is consistent with how SQL Server resolves an object in a two part
        /// identifier when the object can't be found on the current schema.
        ///
        /// Also the identifier at the server level is the same as at the database
        /// level so this makes sense.
        /// </remarks>
        /// <param name="identifier">The identifier to expand.</param>
        /// <param name="type">The candidate type of the identifier.</param>
        /// <param name="searchStrategy">
        /// The candidate matching criteria,
        /// usually in the form of an exact or partial match.
        /// </param>
        /// <param name="fullExpansion">
        /// If true provide all possible matches
        /// (e.g. providing all possible table matches if given column=table.column)
        /// </param>
        /// <returns>A set of matching candidates.</returns>
        private IEnumerable<ICandidate> GetCandidates(QualifiedIdentifier identifier, SqlPromptObjectType type, ISearchStrategy searchStrategy, bool fullExpansion, bool fullColumnExpansion)
        {
            //No point in doing these expansions if the object type won't be at Server
            //or Database level in the hierarchy.  This code catches an annoying case
            //where the user may write "SELECT [stuff]. in which
            //case we otherwise try and expand the database after the dot, and only get
            // a blank expansion
            if (HasNoCandidatesOnServerOrDatabase(type))
            {
                // These types never live at server or database level, so they are never searched
                // for at any level, not even schema.
                return Enumerable.Empty<ICandidate>();
            }

            //Try server level first
            var serverLevelExpander = new ServerLevelExpander(m_DatabaseCandidate.ServerOwner, searchStrategy);
            var serverCandidates = serverLevelExpander.GetServerCandidates(identifier, type);
            // Null means this level does not apply; an empty non-null sequence stops the search
            // with no results.
            if (serverCandidates != null) return serverCandidates;

            //Then try database level
            var databaseLevelExpander = new DatabaseLevelExpander(m_DatabaseCandidate, searchStrategy);
            var databaseCandidates = databaseLevelExpander.ExpandCandidates(type, identifier);
            if (databaseCandidates != null) return databaseCandidates;

            //Column candidates can sometimes be considered to live on a "sub-database level",
            //which comes after the main database level and before the schema level
            var columnCandidateExpander = new ColumnExpander(databaseLevelExpander.Database, searchStrategy);
            var columnExpandedCandidates = columnCandidateExpander.ExpandCandidates(type, identifier, fullColumnExpansion);
            if (columnExpandedCandidates != null) return columnExpandedCandidates;

            //Lastly try schema level
            var schemaLevelExpander = new SchemaLevelExpander(databaseLevelExpander.Database, searchStrategy);
            var schemaCandidates = schemaLevelExpander.ExpandCandidates(type, identifier, fullExpansion);
            if (schemaCandidates != null) return schemaCandidates;

            //If we get this far we should have expanded the candidates at some level - if
            //not then either we're missing an expansion type or the identifier is malformed
            //e.g. something silly like [blah].[foo].[bar]
            Debug.Assert(false, string.Format("Don't know how to resolve object type {0}", type));
            // Reached only when every level declined; release builds quietly return nothing.
            return Enumerable.Empty<ICandidate>();
        }

        /// <summary>
        /// Adding a new object type that exists only below schema level needs an entry here, or
        /// expansion will try the server and database levels first.
        /// </summary>
        private static bool HasNoCandidatesOnServerOrDatabase(SqlPromptObjectType type)
        {
            return type == SqlPromptObjectType.CheckConstraint ||
                   type == SqlPromptObjectType.DefaultConstraint ||
                   type == SqlPromptObjectType.UniqueConstraint ||
                   type == SqlPromptObjectType.ForeignKey ||
                   type == SqlPromptObjectType.PrimaryKey ||
                   type == SqlPromptObjectType.ClrInstanceMethod ||
                   type == SqlPromptObjectType.ClrStaticMethod ||
                   type == SqlPromptObjectType.ClrProperty ||
                   type == SqlPromptObjectType.Transaction ||
                   type == SqlPromptObjectType.NewObject ||
                   type == SqlPromptObjectType.Alias ||
                   type == SqlPromptObjectType.Statistic ||
                   type == SqlPromptObjectType.CursorVariable ||
                   type == SqlPromptObjectType.Cursor
                ;
        }
    }
}
