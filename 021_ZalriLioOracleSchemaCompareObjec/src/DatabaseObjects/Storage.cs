/*
 * Holds the physical storage attributes common to Oracle segments: tablespace, extent sizing, free
 * lists, buffer pool and logging. Each is a virtual auto-property with an internal setter, so code
 * in this assembly sets it while outside callers can only read it. Nullable types let an unset
 * value be told apart from a set one. Derived classes override getters to hide values that do not
 * apply, as HeapTablePartition does for hash partitions.
 */
using ZalriLio.Oracle.SchemaCompare.ObjectModel.Interfaces.Storage;

namespace ZalriLio.Oracle.SchemaCompare.ObjectModel.DatabaseObjects
{
    public abstract class Storage : StorageBase, IStorage
    {
        #region Tablespace

        #region Tablespace Implementation

        public virtual string Tablespace
        {
            get; internal set;
        }

        #endregion
        #endregion

        #region InitialExtent

        #region InitialExtent Implementation

        public virtual decimal? InitialExtent
        {
            get; internal set;
        }

        #endregion
        #endregion

        #region NextExtent

        #region NextExtent Implementation

        public virtual decimal? NextExtent
        {
            get; internal set;
        }

        #endregion
        #endregion

        #region PctIncrease

        #region PctIncrease Implementation

        /// <summary>
        /// PctIncrease is the one extent setting that HeapTablePartition does not hide for hash
        /// partitions.
        /// </summary>
        public virtual byte? PctIncrease
        {
            get; internal set;
        }

        #endregion
        #endregion

        #region MinExtents

        #region MinExtents Implementation

        public virtual decimal? MinExtents
        {
            get; internal set;
        }

        #endregion
        #endregion

        #region MaxExtents

        #region MaxExtents Implementation

        public virtual decimal? MaxExtents
        {
            get; internal set;
        }

        #endregion
        #endregion

        #region FreeLists

        #region FreeLists Implementation

        public virtual decimal? FreeLists
        {
            get; internal set;
        }

        #endregion
        #endregion

        #region FreelistGroups

        #region FreelistGroups Implementation

        public virtual decimal? FreelistGroups
        {
            get; internal set;
        }

        #endregion
        #endregion

        #region BufferPool

        #region BufferPool Implementation

        public virtual BufferPool BufferPool
        {
            get; internal set;
        }

        #endregion
        #endregion

        #region Logging

        #region Logging Implementation

        public virtual bool? Logging
        {
            get; internal set;
        }

        #endregion
        #endregion
    }
}
