/*
 * Models one subpartition of a heap-table partition and owns the per-column LOB subpartitions
 * stored under it; freezing it freezes those LOB subpartitions first.
 */
using ZalriLio.Oracle.SchemaCompare.ObjectModel.Interfaces;
using ZalriLio.Oracle.SchemaCompare.ObjectModel.Interfaces.Storage;
using ZalriLio.Shared.Utils.Collections;

namespace ZalriLio.Oracle.SchemaCompare.ObjectModel.DatabaseObjects
{
    internal sealed class HeapTableSubpartition : Subpartition, IHeapTableSubpartition
    {
        /// <summary>
        /// Allocated up front, so LobSubpartitions never returns null.
        /// </summary>
        readonly ColumnPropertyCollection<ILobSubpartition> m_LobPartitions = new ColumnPropertyCollection<ILobSubpartition>();

        internal HeapTableSubpartition(string name, string value, int subPartNumber, Interfaces.Enums.PartitionIndexing partitionIndexing, IInMemory im) : base(name, value, subPartNumber, partitionIndexing, im)
        {
        }

        #region LobPartitions
        public ColumnPropertyCollection<ILobSubpartition> LobSubpartitions
        {
            get { return m_LobPartitions; }
        }

        IKeyedCollection<ILobSubpartition> IHeapTableSubpartition.LobSubpartitions
        {
            get { return LobSubpartitions; }
        }
        #endregion

        #region MakeReadOnly
        /// <summary>
        /// Each entry is cast to LobSubpartition, so that must be the concrete type held;
        /// base.MakeReadOnly runs last.
        /// </summary>
        internal override void MakeReadOnly()
        {
            foreach (LobSubpartition lobSubpartition in LobSubpartitions)
            {
                lobSubpartition.MakeReadOnly();
            }

            base.MakeReadOnly();
        }
        #endregion
    }
}
