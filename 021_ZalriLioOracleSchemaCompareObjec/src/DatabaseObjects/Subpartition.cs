/*
 * Base for subpartitions. It keeps a subpartition's name, value, subpartition number, tablespace,
 * indexing mode, compression and in-memory settings. Unlike Partition, it derives straight from
 * StorageBase, so it has no extent or block settings and no LOB partitions of its own.
 */
using System;
using ZalriLio.Oracle.SchemaCompare.ObjectModel.Interfaces;
using ZalriLio.Oracle.SchemaCompare.ObjectModel.Interfaces.Enums;
using ZalriLio.Oracle.SchemaCompare.ObjectModel.Interfaces.Storage;

namespace ZalriLio.Oracle.SchemaCompare.ObjectModel.DatabaseObjects
{
    internal abstract class Subpartition : StorageBase, ISubpartition
    {
        #region Name

        public String Name
        {
			get;
        }
        #endregion


        public String Value
        {
            get; 
        }

        #region Tablespace

        public String Tablespace
        {
            get; set;
        }

        #endregion

        #region SystemName
        public bool SystemName { get; }
        #endregion

        #region PartNumer

        public int SubPartNumber
        {
            get;
        }

        #endregion

        #region PartitionIndexing

        public PartitionIndexing PartitionIndexing
        {
            get; set;
        }

        #endregion

        #region CompressionLevel
        /// <summary>
        /// Virtual, unlike the Partition counterpart, so derived subpartitions may change how it is
        /// read.
        /// </summary>
        public virtual CompressionLevel CompressionLevel
        {
            get; set;
        }
        #endregion
        #region IInMemory Members

        public bool InMemory
        {
            get;set;
        }

        public InMemoryMemCompress InMemoryMemCompress
        {
            get; set;
        }

        public InMemoryPriority InMemoryPriority
        {
            get; set;
        }

        public InMemoryDistribute InMemoryDistribute
        {
            get; set;
        }

        public InMemoryDuplicate InMemoryDuplicate
        {
            get; set;
        }

        #endregion

        internal Subpartition(string name, string value, int subPartNumber, PartitionIndexing partitionIndexing, IInMemory im)
        {
            // Computed from the name as passed: null, or any name starting with sys_subp in any
            // letter case, counts as system-generated, so SYS_SUBP42 gives true. A null name is
            // then replaced by a fresh GUID string.
            SystemName = (name == null || name.StartsWith("sys_subp", StringComparison.InvariantCultureIgnoreCase));
			Name = name ?? Guid.NewGuid().ToString();
            Value = value;            
            SubPartNumber = subPartNumber;
            PartitionIndexing = partitionIndexing;
            // With no IInMemory source, the in-memory properties keep their default values.
            if (im != null)
            {
                InMemory = im.InMemory;
                InMemoryMemCompress = im.InMemoryMemCompress;
                InMemoryPriority = im.InMemoryPriority;
                InMemoryDistribute = im.InMemoryDistribute;
                InMemoryDuplicate = im.InMemoryDuplicate;
            }
        }
    }
}
