/*
 * Groups message types to create, drop and alter, all three built with one caseSensitive flag,
 * plus a dictionary pairing message types.
 */
using System.Collections.Generic;

namespace ZalriLio.DalbeBex.Engine.Deployment.Changes
{
    public sealed class MessageTypesChanges
    {
        public MessageTypes MessageTypesToCreate { get; private set; }
        public MessageTypes MessageTypesToDrop { get; private set; }
        public MessageTypes MessageTypesToAlter { get; private set; }

        /// <summary>
        /// Built without the case flag, so keys match by MessageType's own equality; Add throws on
        /// a repeated key.
        /// </summary>
        public Dictionary<MessageType, MessageType> MessageTypeTargets { get; private set; }

        public MessageTypesChanges(bool caseSensitive)
        {
            MessageTypesToCreate = new MessageTypes(caseSensitive);
            MessageTypesToDrop = new MessageTypes(caseSensitive);
            MessageTypesToAlter = new MessageTypes(caseSensitive);

            MessageTypeTargets = new Dictionary<MessageType, MessageType>();
        }
    }
}
