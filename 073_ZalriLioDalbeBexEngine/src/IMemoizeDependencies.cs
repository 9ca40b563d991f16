using System.Collections.Generic;

namespace ZalriLio.DalbeBex.Engine
{
    /// <summary>
    /// A cache of the dependency stacks found in a piece of SQL, keyed by the SQL and the parse settings.
    /// </summary>
    public interface IMemoizeDependencies
    {
        bool TryGetMemoized(string sql, bool quotedIdentifiers, bool throwExceptions, out Stack<string[]> memoizedValue);

        void Memoize(string sql, bool quotedIdentifiers, bool throwExceptions, Stack<string[]> result);

        void Clear();
    }
}
