/*
 * Segment-level storage shared by tables and partitions. It adds block-usage settings and
 * per-column LOB partitions to the general storage attributes, and can be built empty or copied
 * from another ISegmentStorage. MakeReadOnly marks the object read-only and freezes each LOB
 * partition it owns before the base step; from then on, LobPartitions no longer allocates.
 */
using ZalriLio.Oracle.SchemaCompare.ObjectModel.Interfaces;
using ZalriLio.Shared.Utils.Collections;

namespace ZalriLio.Oracle.SchemaCompare.ObjectModel.DatabaseObjects
{
    public class SegmentStorage : Storage, ISegmentStorage
    {
        bool m_ReadOnly;

        /// <summary>
        /// Returned to every read-only instance that never created LOB partitions, so one empty
        /// collection serves all of them.
        /// </summary>
        static readonly ColumnPropertyCollection<ILobPartition> s_EmptyLobPartition = new ColumnPropertyCollection<ILobPartition>();

        ColumnPropertyCollection<ILobPartition> m_LobPartitions;

        byte? m_PctFree;
        byte? m_PctUsed;
        byte? m_IniTrans;

        #region Ctors

        internal SegmentStorage()
        {}

        internal SegmentStorage(ISegmentStorage storage)
        {
            // Copies every storage value of the source through the source's own getters, so a
            // hash-partition source yields nulls for the settings it hides; LOB partitions are not
            // copied.
            Tablespace = storage.Tablespace;

            InitialExtent = storage.InitialExtent;
            NextExtent = storage.NextExtent;
            PctIncrease = storage.PctIncrease;
            MinExtents = storage.MinExtents;
            MaxExtents = storage.MaxExtents;
            FreeLists = storage.FreeLists;
            FreelistGroups = storage.FreelistGroups;
            BufferPool = storage.BufferPool;
            Logging = storage.Logging;

            m_PctFree = storage.PctFree;
            m_PctUsed = storage.PctUsed;
            m_IniTrans = storage.IniTrans;
        }
        #endregion

        #region PctFree

        #region PctFree Implementation

        /// <summary>
        /// Virtual so that HeapTablePartition can hide the value under hash partitioning; the
        /// internal setter writes the field directly.
        /// </summary>
        public virtual byte? PctFree
        {
            get { return m_PctFree; }
            internal set { m_PctFree = value; }
        }

        #endregion

        #endregion

        #region PctUsed

        #region PctUsed Implementation

        public virtual byte? PctUsed
        {
            get { return m_PctUsed; }
            internal set { m_PctUsed = value; }
        }

        #endregion

        #endregion

        #region IniTrans

        #region IniTrans Implementation

        public virtual byte? IniTrans
        {
            get { return m_IniTrans; }
            internal set { m_IniTrans = value; }
        }

        #endregion

        #endregion

        #region LobPartitions

        #region LobPartitions Implementation

        public KeyedCollection<ILobPartition> LobPartitions
        {
            get
            {
                // Created lazily on the first read while the object is mutable; once it is
                // read-only, a missing collection is answered with the shared empty one.
                if (m_LobPartitions == null)
                {
                    if (m_ReadOnly)
                    {
                        return s_EmptyLobPartition;
                    }

                    m_LobPartitions = new ColumnPropertyCollection<ILobPartition>();
                }

                return m_LobPartitions;
            }
        }

        IKeyedCollection<ILobPartition> ISegmentStorage.LobPartitions
        {
            get { return LobPartitions; }
        }
        #endregion

        #endregion

        #region MakeReadOnly

        #region MakeReadOnly Implementation

        internal override void MakeReadOnly()
        {
            m_ReadOnly = true;

            if (m_LobPartitions != null)
            {
                // Each item is cast to LobPartition, so only that concrete type may be stored.
                foreach (ILobPartition lobPartition in m_LobPartitions)
                {
                    ((LobPartition) lobPartition).MakeReadOnly();
                }
            }
            
            base.MakeReadOnly();
        }

        #endregion

        #endregion
    }
}
