using System;
using System.Collections.Generic;
using System.Linq;

namespace ZalriLio.DalbeBex.Engine
{
    /// <summary>
    /// Contains collection of users.
    /// </summary>
    public sealed class Users : SerializableDatabaseObjectCollection<User>, IPatchUpAfterDeserialization
    {
        internal Users(NullableBinaryReader reader) : base(reader) { }

        /// <summary>
        /// Serializes the item.
        /// </summary>
        /// <param name="value">The value.</param>
        /// <param name="writer">The writer.</param>
        protected internal override void SerializeItem(User value, NullableBinaryWriter writer)
            => value.Serialize(writer);

        protected internal override User DeserializeItem(NullableBinaryReader reader)
            => new User(reader);

        /// <summary>
        /// Initializes a new instance of the <see cref="T:Users"/> class.
        /// </summary>
        internal Users(bool caseSensitive)
            : base(caseSensitive) { }

        /// <summary>
        /// Determines whether the Users collection contains the specified user.
        /// </summary>
        /// <param name="user">The user.</param>
        internal bool Contains(string user) => ContainsKey(user);

        /// <summary>
        /// Gets a named user if it exists in the Users, otherwise returns null.
        /// Considers any domain component specified in the key
        /// </summary>
        public User GetConsideringDomainComponent(string key) => base[key];

        /// <summary>
        /// Gets a named user if it exists in the Users, otherwise returns null.
        /// Ignores any domain component specified in the key
        /// </summary>
        public User GetIgnoringDomainComponent(string key)
            => m_KeyDictionary.Values.FirstOrDefault(x => RemoveDomain(x.FullyQualifiedName) == RemoveDomain(key));

        /// <summary>
        /// Gets a named user if it exists in the Users, otherwise returns null.
        /// Looks up the collection first based on the specified key, then falls back onto ignoring any domain component.
        /// </summary>
        /// <remarks>
        /// It is better to use user.FullyQualified name anyway rather than user.Name, these next steps are for backwards-compatibility and for if the dependancies specificed differ from the actual user name.
        /// Previously, dependancies were generated as an actual string from the idSet, rather than from the dependant user object, there are still definations in ND that use this string.
        /// </remarks>
        public override User this[string key]
        {
            get
            {
                // The exact key is tried first, so a domain-qualified match wins over a bare-name
                // match; only a null result falls through to the slower scan.
                return GetConsideringDomainComponent(key) ?? GetIgnoringDomainComponent(key);
            }
        }
        /// <summary>
        /// Keeps the text after the last backslash, so "DOMAIN\bob" becomes "bob" and a name
        /// without a backslash stays as it is. A null key throws.
        /// </summary>
        static string RemoveDomain(string key) => key.Split('\\').LastOrDefault();

        void IPatchUpAfterDeserialization.PatchUpAfterDeserialization(Database database)
        {
            foreach (User value in this)
            {
                value.PatchUpAfterDeserialization(database);
            }

            // Items are patched before the collection here, the reverse of UserDefinedTypes.
            PatchUpAfterDeserialization();
        }

        /// <summary>
        /// Iterator method: nothing runs until enumerated. A null collection yields an empty
        /// sequence, not even "dbo". Otherwise "dbo" comes first, followed by every existing user,
        /// so a stored "dbo" appears twice.
        /// </summary>
        internal static IEnumerable<User> AddDefaultUsersToCollection(Users users)
        {
            if (users == null)
                yield break;

            yield return new User("dbo", false);

            foreach (var user in users)
                yield return user;
        }    
    }
}
