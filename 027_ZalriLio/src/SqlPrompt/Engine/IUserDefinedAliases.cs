using System;
using ZalriLio.SqlPrompt.Metadata.Candidates;

namespace ZalriLio.SqlPrompt.Engine
{
    /// <summary>
    /// Provides access to the user-defined database object alias mappings.
    /// </summary>
    /// <remarks>
    /// It is best practice to fully-qualify database objects with their owner names (e.g. say "dbo.authors" instead
    /// of "authors") and to avoid aliasing where possible.
    /// </remarks>
    public interface IUserDefinedAliases
    {
        /// <param name="objectName">
        /// The name of the database object (e.g. "authors").
        /// The matching is case-insensitive and quote-significant.
        /// </param>
        /// <returns>
        /// True if the given database object name is mapped to by
        /// a user-defined alias.
        /// </returns>
        /// <exception cref="ArgumentException">
        /// <paramref name="objectName" /> is <c>
        /// <see langword="null" />
        /// </c> or <c>
        /// <see cref="String.Empty" />
        /// </c>.
        /// </exception>
        bool HasAliasFor(string objectName);

        /// <param name="objectName">
        /// The name of the database object.
        /// The matching is case-insensitive and quote-significant.
        /// </param>
        /// <returns>
        /// <c>
        /// <see langword="null" />
        /// </c> if no
        /// alias is applied to the object.
        /// Otherwise, the database object's name (e.g. "dbo.authors") is returned.
        /// The returned value has the same abbreviation and quote
        /// style as the supplied <paramref name="objectName"/>.
        /// </returns>
        /// <exception cref="ArgumentException">
        /// <paramref name="objectName" /> is <c>
        /// <see langword="null" />
        /// </c> or <c>
        /// <see cref="String.Empty" />
        /// </c>.
        /// </exception>
        string this[string objectName] { get; }
    }
}
