/*
 * Adds segment block settings and LOB partitions to the common storage wrapper.
 * UnusedSegmentStorage supplies the same members as null or empty for wrappers that carry no
 * segment of their own.
 */
using System.Collections.Generic;
using System.Linq;
using ZalriLio.Oracle.Common;
using ZalriLio.Oracle.SchemaCompare.ObjectModel;

namespace ZalriLio.Oracle.SchemaCompare.Scripters
{
    public class CreateSegmentStorage : CreateStorage, ISegmentStorageScriptInfo
    {
        readonly ISegmentStorage m_Storage;
        /// <summary>
        /// Passed on to each LOB partition, where it decides whether a LOB index repeats its
        /// tablespace.
        /// </summary>
        readonly bool m_TopLevel;
        public CreateSegmentStorage(ISegmentStorage storage, DatabaseVersion targetVersion, bool topLevel)
            : base(storage, targetVersion)
        {
            m_Storage = storage;
            m_TopLevel = topLevel;
        }

        public byte? PctFree
        {
            get { return m_Storage.PctFree; }
        }

        public byte? PctUsed
        {
            get { return m_Storage.PctUsed; }
        }

        public byte? IniTrans
        {
            get { return m_Storage.IniTrans; }
        }

        public virtual IEnumerable<ILobPartitionScriptInfo> LobPartitions
        {
            // This segment's tablespace becomes each partition's parent tablespace, so a LOB kept
            // in the same tablespace can leave the clause out.
            get { return m_Storage.LobPartitions.Select(p => new CreateLobPartition(p, TargetVersion, m_TopLevel, Tablespace)); }
        }
    }

    abstract class UnusedSegmentStorage : UnusedStorage, ISegmentStorageScriptInfo
    {
        public virtual IEnumerable<ILobPartitionScriptInfo> LobPartitions
        {
            get { yield break; }
        }

        public byte? PctFree
        {
            get { return null; }
        }

        public byte? PctUsed
        {
            get { return null; }
        }

        public byte? IniTrans
        {
            get { return null; }
        }
    }
}
