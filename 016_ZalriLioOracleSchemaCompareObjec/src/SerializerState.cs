/*
 * Holds the bookkeeping for one write pass: the database's indexes, each added to the list kept
 * for its parent table object, and the numeric IDs given to objects as they are written.
 */
using System.Collections.Generic;
using ZalriLio.Oracle.SchemaCompare.ObjectModel.Interfaces;
using ZalriLio.Oracle.Utils;

namespace ZalriLio.Oracle.SchemaCompare.ObjectModel.Serializer
{
    internal sealed class SerializerState : SerializerStateBase
    {
        private readonly Dictionary<ITableObject, List<IIndex>> m_Indexes = new Dictionary<ITableObject, List<IIndex>>();
        private readonly Dictionary<ObjectReference, uint> m_ObjectIDs = new Dictionary<ObjectReference, uint>();

        private uint m_LastID;

        public SerializerState(DatabaseSerializer serializer, ISchemaCompareDatabase db, uint objectCount)
            : base(serializer, objectCount)
        {
            foreach (IIndex i in db.Indexes)
            {
                CollectionUtils.AddValueIfNotExists(m_Indexes, i.Parent).Add(i);
            }
        }

        public Dictionary<ITableObject, List<IIndex>> Indexes
        {
            get { return m_Indexes; }
        }

        public Dictionary<ObjectReference, uint> ObjectIDs
        {
            get { return m_ObjectIDs; }
        }

        /// <summary>
        /// IDs start at 1 and rise by one per new object, and 0 means the object already had an ID;
        /// for example, A gets 1, B gets 2, and A again returns 0.
        /// </summary>
        public uint GetObjectID(ISchemaObject obj)
        {
            ObjectReference r = new ObjectReference(obj);
            if (!m_ObjectIDs.ContainsKey(r))
            {
                m_ObjectIDs.Add(r, ++m_LastID);
                return m_LastID;
            }
            else
            {
                return 0;
            }
        }

        /// <summary>
        /// This overload makes no existence check, so passing a reference that is already present
        /// throws from Dictionary.Add.
        /// </summary>
        public uint GetObjectID(ObjectReference r)
        {
            m_ObjectIDs.Add(r, ++m_LastID);
            return m_LastID;
        }
    }
}
