/*
 * Keeps message usages keyed by each usage's fully qualified message type name. Items are read and
 * written through MessageUsage itself, and PatchUpAfterDeserialization resolves every item's type
 * before calling the base collection's own patch-up.
 */
using System;
using System.ComponentModel;
using System.Linq;

namespace ZalriLio.DalbeBex.Engine
{
    /// <summary>
    /// Usages of each major type of message
    /// </summary>
    public sealed class MessageUsages : SerializableCollection<MessageUsage>, IPatchUpAfterDeserialization
    {
        internal MessageUsages(bool caseSensitive)
            : base(caseSensitive)
        {
        }

        internal MessageUsages(NullableBinaryReader reader)
            : base(reader)
        {
        }

        /// <summary>
        /// Dereferences MessageType, so a deserialized usage has no key until patch-up has resolved
        /// its type.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        protected internal override string GetKey(MessageUsage value)
        {
            return value.MessageType.FullyQualifiedName;
        }

        protected internal override void SerializeItem(MessageUsage value, NullableBinaryWriter writer)
        {
            value.Serialize(writer);
        }


        protected internal override MessageUsage DeserializeItem(NullableBinaryReader reader)
        {
            return new MessageUsage(reader);
        }

        /// <summary>
        /// Scans every item with option-aware equality rather than looking up the key, so both
        /// flags and the options count.
        /// </summary>
        internal bool Contains(MessageUsage messageUsage, Options options)
        {
            return this.Any(mu => mu.Equals(messageUsage, options));
        }

        public void PatchUpAfterDeserialization(Database database)
        {
            foreach (MessageUsage messageUsage in this)
            {
                messageUsage.PatchUpAfterDeserialization(database);
            }
            PatchUpAfterDeserialization();
        }
    }

}
