/*
 * Records one message type together with whether the initiator and the target send it.
 * Deserialization stores only the type's name, and PatchUpAfterDeserialization later replaces it
 * with the matching object from the database's MessageTypes.
 */
using System;

namespace ZalriLio.DalbeBex.Engine
{
    public sealed class MessageUsage : IPatchUpAfterDeserialization
    {
        /// <summary>
        /// Null unless built from a reader; holds the name until patch-up resolves it.
        /// </summary>
        private readonly string m_MessageTypeName;

        internal MessageUsage()
        {
        }

        internal MessageUsage(NullableBinaryReader reader)
        {
            // Field order here must match Serialize: name, initiator flag, target flag.
            m_MessageTypeName = reader.ReadString();
            SentByInitiator = reader.ReadBoolean();
            SentByTarget = reader.ReadBoolean();
        }

        internal void Serialize(NullableBinaryWriter writer)
        {
            // Writes the name rather than the object, so MessageType must already be set.
            writer.Write(MessageType.FullyQualifiedName);
            writer.Write(SentByInitiator);
            writer.Write(SentByTarget);
        }

        public void PatchUpAfterDeserialization(Database database)
        {
            if (m_MessageTypeName != null)
            {
                MessageType = database.MessageTypes[m_MessageTypeName];
            }
        }

        /// <summary>
        /// The type of the message 
        /// </summary>
        public MessageType MessageType { get; internal set; }
        
        /// <summary>
        /// True if the message was sent by the initiator
        /// </summary>
        public bool SentByInitiator { get; internal set; }
        
        /// <summary>
        /// True if the message was sent by the target
        /// </summary>
        public bool SentByTarget { get; internal set; }

        /// <summary>
        /// A null target gives false; otherwise the types are compared under options and both flags
        /// must match exactly.
        /// </summary>
        public bool Equals(MessageUsage target, Options options)
        {
            if (target == null)
            {
                return false;
            }
            
            return MessageType.Equals((IDatabaseObject)target.MessageType, options)
                   && SentByInitiator == target.SentByInitiator
                   && SentByTarget == target.SentByTarget;
        }
    }
}
