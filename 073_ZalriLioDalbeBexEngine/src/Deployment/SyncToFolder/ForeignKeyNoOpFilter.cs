/*
 * Pairs planned foreign-key creates and drops by fully qualified name and removes each pair that
 * is equal under the options. Such a key is then neither dropped nor added again. Creates and
 * Drops rebuild a new list on every access from the two dictionaries built in the constructor.
 */
using System.Collections.Generic;
using System.Linq;

namespace ZalriLio.DalbeBex.Engine.Deployment.SyncToFolder
{
    /// <summary>
    /// Purpose of this class is to filter out any foreign keys which would equate to no-ops once created or dropped.
    /// Without this, anything dependent on a foreign key we're trying to replace would fail because of constraint violations.
    /// </summary>
    internal class ForeignKeyNoOpFilter
    {
        private readonly Dictionary<string, ForeignKey> m_ForeignKeysToCreate;
        private readonly Dictionary<string, ForeignKey> m_ForeignKeysToDrop;
        private readonly Options m_Options;

        /// <summary>
        /// ToDictionary throws on a duplicate fully qualified name within either input. A key with
        /// an empty name fails the Aver check in GetUniqueKeyForForeignKey first.
        /// </summary>
        public ForeignKeyNoOpFilter(IEnumerable<ForeignKey> foreignKeysToCreate, IEnumerable<ForeignKey> foreignKeysToDrop, Options options)
        {
            m_ForeignKeysToCreate = foreignKeysToCreate.ToDictionary(GetUniqueKeyForForeignKey);
            m_ForeignKeysToDrop = foreignKeysToDrop.ToDictionary(GetUniqueKeyForForeignKey);
            m_Options = options;
        }

        public IList<ForeignKey> Creates
        {
            get{return WithNoOpsRemoved(m_ForeignKeysToCreate, m_ForeignKeysToDrop).ToList();}
        }

        public IList<ForeignKey> Drops
        {
            get { return WithNoOpsRemoved(m_ForeignKeysToDrop, m_ForeignKeysToCreate).ToList(); }
        }

        private static string GetUniqueKeyForForeignKey(ForeignKey fk)
        {
            var uniqueKey = fk.FullyQualifiedName;
            Aver.NotNullOrEmpty(uniqueKey, string.Format("Cannot process foreign key '{0}' without a fully qualified name", fk.Name));
            return uniqueKey;
        }

        /// <summary>
        /// The same method serves both directions: Creates passes the drops as noOpCollection, and
        /// Drops passes the creates.
        /// </summary>
        public IEnumerable<ForeignKey> WithNoOpsRemoved(Dictionary<string, ForeignKey> originalCollection, Dictionary<string, ForeignKey> noOpCollection)
        {
            return from original in originalCollection
                   where NotANoOp(noOpCollection, original, m_Options)
                   select original.Value;
        }

        /// <summary>
        /// Keeps an entry unless the other side has the same key and Equals it under the options.
        /// For example, a drop and a create keyed on the same name with equal definitions are both
        /// filtered out, while differing definitions keep both.
        /// </summary>
        private static bool NotANoOp(IDictionary<string, ForeignKey> noOpCollection, KeyValuePair<string, ForeignKey> original, Options options)
        {
            return !noOpCollection.ContainsKey(original.Key) || !noOpCollection[original.Key].Equals(original.Value, options);
        }
    }
}
