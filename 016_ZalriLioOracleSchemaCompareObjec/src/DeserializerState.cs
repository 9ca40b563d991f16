/*
 * Holds the bookkeeping for one read pass. It maps the numeric object IDs found in the XML to
 * ObjectReference wrappers. It also keeps the caller's collection of post-process actions by
 * reference, so actions added while reading reach the caller.
 */
using System.Collections.Generic;
using ZalriLio.Oracle.SchemaCompare.ObjectModel.Interfaces;

namespace ZalriLio.Oracle.SchemaCompare.ObjectModel.Serializer
{
    internal sealed class DeserializerState : SerializerStateBase
    {
        private readonly Dictionary<uint, ObjectReference> m_ObjectIDs = new Dictionary<uint, ObjectReference>();
        private readonly ICollection<IPostProcessAction> m_PostProcessActions;
        
        public DeserializerState(DatabaseSerializer serializer, ICollection<IPostProcessAction> postProcessActions, uint objectCount)
            : base(serializer, objectCount)
        {
            m_PostProcessActions = postProcessActions;
        }

        public ICollection<IPostProcessAction> PostProcessActions
        {
            get { return m_PostProcessActions; }
        }

        public Dictionary<uint, ObjectReference> ObjectIDs
        {
            get { return m_ObjectIDs; }
        }

        /// <summary>
        /// Dictionary.Add throws if the same ID is registered twice.
        /// </summary>
        public void AddObjectID(uint objectID, ISchemaObject obj)
        {
            m_ObjectIDs.Add(objectID, new ObjectReference(obj));
        }
    }
}
