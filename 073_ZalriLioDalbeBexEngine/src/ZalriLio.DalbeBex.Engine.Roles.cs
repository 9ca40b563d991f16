/*
 * A collection of Role objects that serializes by letting each Role write itself and rebuilds each
 * one from a reader. After deserialization it is patched against the owning Database in two
 * separate methods. The interface method patches every role and then runs the base collection's
 * own patch-up. PatchUpAfterDeserialization2 only walks the roles.
 */
namespace ZalriLio.DalbeBex.Engine {
    /// <summary>
    /// Contains all the Role objects for the database.
    /// </summary>
    public sealed class Roles : SerializableDatabaseObjectCollection<Role>, IPatchUpAfterDeserialization {

        internal Roles(NullableBinaryReader reader) : 
                base(reader) {
        }

        internal Roles(bool caseSensitive) : 
                base(caseSensitive) {
        }

        protected internal override void SerializeItem(Role value, NullableBinaryWriter writer) {
            value.Serialize(writer);
        }

        /// <summary>
        /// Mirrors SerializeItem: each Role is rebuilt by its reader constructor.
        /// </summary>
        protected internal override Role DeserializeItem(NullableBinaryReader reader) {
            return new Role(reader);
        }

        /// <summary>
        /// Determine whether a given role exists.
        /// </summary>
        /// <returns>True if the role exists</returns>
        internal bool Contains(string role) {
            // Delegates to the base collection's key lookup.
            return this.ContainsKey(role);
        }

        void IPatchUpAfterDeserialization.PatchUpAfterDeserialization(Database database) {
            foreach (Role r in this) {
                r.PatchUpAfterDeserialization(database);
            }
            // Runs only after every role has been patched, so this collection-level step sees
            // patched roles.
            PatchUpAfterDeserialization();
        }

        internal void PatchUpAfterDeserialization2(Database database) {
            foreach (Role r in this) {
                r.PatchUpAfterDeserialization2(database);
            }
        }
    }
}
