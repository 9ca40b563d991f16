using System;
using System.Collections.Generic;
using System.Linq;

namespace ZalriLio.SqlPrompt.Options.ConnectionColoring
{
    /// <summary>
    /// A server, or one database on it, set to an environment by name.
    /// </summary>
    public sealed class ServerWithCategory
    {
        public ServerWithCategory(string server, string database, string categoryName, bool isShared)
        {
            Server = server ?? string.Empty;
            Database = database ?? string.Empty;
            CategoryName = categoryName;
            IsShared = isShared;
        }

        public string Server { get; }

        /// <summary>Empty when the whole server is set.</summary>
        public string Database { get; }

        public string CategoryName { get; }

        public bool IsShared { get; }
    }

    public interface IServersWithCategory
    {
        IEnumerable<ServerWithCategory> AllServersAndDatabases { get; }

        void SetCategory(string server, string database, string categoryName, bool isShared);

        bool TryGetCategory(string server, string database, out string categoryName);

        void Clear();

        IServersWithCategory DeepClone();
    }

    /// <summary>
    /// The environment of each server and database that has one. Server and database names are
    /// matched ignoring case, as SQL Server names are; one entry a server and database.
    /// </summary>
    public sealed class ServersWithCategory : IServersWithCategory
    {
        private readonly List<ServerWithCategory> _entries = new List<ServerWithCategory>();

        public IEnumerable<ServerWithCategory> AllServersAndDatabases => _entries.ToList();

        public void SetCategory(string server, string database, string categoryName, bool isShared)
        {
            var entry = new ServerWithCategory(server, database, categoryName, isShared);
            var index = _entries.FindIndex(x => Matches(x, entry.Server, entry.Database));
            if (index >= 0)
            {
                _entries[index] = entry;
            }
            else
            {
                _entries.Add(entry);
            }
        }

        public bool TryGetCategory(string server, string database, out string categoryName)
        {
            categoryName = _entries.FirstOrDefault(x => Matches(x, server ?? string.Empty, database ?? string.Empty))?.CategoryName;
            return categoryName != null;
        }

        public void Clear() => _entries.Clear();

        /// <summary>
        /// The entries are immutable, so a copy of the list is a deep copy.
        /// </summary>
        public IServersWithCategory DeepClone()
        {
            var clone = new ServersWithCategory();
            clone._entries.AddRange(_entries);
            return clone;
        }

        private static bool Matches(ServerWithCategory entry, string server, string database) =>
            string.Equals(entry.Server, server, StringComparison.OrdinalIgnoreCase) &&
            string.Equals(entry.Database, database, StringComparison.OrdinalIgnoreCase);
    }
}
