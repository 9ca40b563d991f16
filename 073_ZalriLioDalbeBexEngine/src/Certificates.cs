/*
 * Holds a snapshot's certificates. Reading and writing each item is delegated to Certificate's
 * reader constructor and Serialize, and after loading, each certificate is patched before the
 * collection's own patch-up runs.
 */
namespace ZalriLio.DalbeBex.Engine
{
    public sealed class Certificates : SerializableDatabaseObjectCollection<Certificate>, IPatchUpAfterDeserialization
    {
        internal Certificates(NullableBinaryReader reader) : base(reader)
        {
        }

        internal Certificates(bool caseSensitive) : base(caseSensitive)
        {
        }

        protected internal override void SerializeItem(Certificate value, NullableBinaryWriter writer)
        {
            value.Serialize(writer);
        }

        protected internal override Certificate DeserializeItem(NullableBinaryReader reader)
        {
            return new Certificate(reader);
        }

        /// <summary>
        /// Each certificate gets its database link before the base collection's parameterless
        /// patch-up runs.
        /// </summary>
        void IPatchUpAfterDeserialization.PatchUpAfterDeserialization(Database database)
        {
            foreach (Certificate certificate in this) {
                certificate.PatchUpAfterDeserialization(database);
            }
            PatchUpAfterDeserialization();
        }
    }
}
