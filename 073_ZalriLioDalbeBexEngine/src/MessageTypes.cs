/*
 * Holds the database's message type definitions, writing each item through its own Serialize
 * method and rebuilding it from the reader. After loading, references are resolved in two passes:
 * the interface patch-up fixes each type and then runs the base collection's patch-up, and a
 * later, separately called pass handles each type's after-contracts step.
 */
namespace ZalriLio.DalbeBex.Engine
{
    /// <summary>
    /// Definitions of each major type of message
    /// </summary>
    public sealed class MessageTypes : SerializableDatabaseObjectCollection<MessageType>, IPatchUpAfterDeserialization
    {
        internal MessageTypes(NullableBinaryReader reader)
            : base(reader)
        {
        }

        internal MessageTypes(bool caseSensitive)
            : base(caseSensitive)
        {
        }

        protected internal override void SerializeItem(MessageType value, NullableBinaryWriter writer)
        {
            value.Serialize(writer);
        }

        protected internal override MessageType DeserializeItem(NullableBinaryReader reader)
        {
            return new MessageType(reader);
        }

        /// <summary>
        /// Explicit implementation, so it is reachable only through the interface.
        /// </summary>
        void IPatchUpAfterDeserialization.PatchUpAfterDeserialization(Database database)
        {
            foreach (MessageType messageType in this)
            {
                messageType.PatchUpAfterDeserialization(database);
            }
            PatchUpAfterDeserialization();
        }

        internal void PatchUpAfterDeserializationAfterContracts(Database database)
        {
            foreach (MessageType messageType in this)
            {
                messageType.PatchUpAfterDeserializationAfterContracts(database);
            }
        }
    }
}
