using System.Collections;
using ZalriLio.SqlPrompt.Metadata.Resources;

namespace ZalriLio.SqlPrompt.Metadata.Candidates
{
    /// <summary>
    /// A placeholder stands for a typed wildcard such as 'dbo.ac%' until it is expanded against a
    /// database's metadata.
    /// </summary>
    public interface IDatabaseObjectPlaceholderCandidate : ICandidate
    {
        /// <summary>
        ///  The text with the wildcard '%' that has been typed into the query, with no qualifying identifiers (e.g. 'db1.' or 'db1.dbo.'), but any Like arguments are removed.
        ///  Combined with the QualifiedIdentifier gives us the search string when populating with matching candidates from the metadata.
        /// </summary>
        string Filter { get; }

        /// <summary>
        /// Return and expanded list of database objects or columns from the provided database by using the database wildcard in the QualifiedIdentifier.
        /// </summary>
        /// <param name="database">The database to search within.</param>
        /// <param name="caseSensitive">If true the search will be case sensitive</param>
        /// <param name="systemObjects">True to show system tables.</param>
        /// <param name="fullColumnExpansion">True to show all columns.</param>
        /// <returns>Database candidate list after searching for database objects.</returns>
        IEnumerable ExpandPlaceholder(IDatabaseCandidate database, bool caseSensitive, bool systemObjects, bool fullColumnExpansion);

        /// <summary>
        /// Qualified identifier for the placeholder without the '%' characters, e.g. if 'dbo.ac%' was typed in, dbo would be the qualified identifier
        /// </summary>
        QualifiedIdentifier QualifiedIdentifier { get; }
    }
}
