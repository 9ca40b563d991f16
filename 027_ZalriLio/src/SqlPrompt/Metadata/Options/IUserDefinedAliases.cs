/*
 * Maps object names to aliases: HasAliasFor tests, the indexer reads, and AddAlias, RemoveAlias
 * and Clear change entries.
 */
using System.Collections.Generic;

namespace ZalriLio.SqlPrompt.Metadata.Options
{
    public interface IUserDefinedAliases
    {
        bool HasAliasFor(string objectName);
        string this[string objectName] { get; }
        void AddAlias(string objectName, string alias);
        void RemoveAlias(string objectName);
        void Clear();
        IEnumerable<string> ObjectNames { get; }
    }
}
