/*
 * Base for table partitions. To segment storage it adds a partition's identity (name, value, part
 * number), its indexing mode, and its compression and in-memory settings. Derived classes call one
 * of two constructors; the short one uses no indexing and no in-memory source.
 */
using System;
using ZalriLio.Oracle.SchemaCompare.ObjectModel.Interfaces;
using ZalriLio.Oracle.SchemaCompare.ObjectModel.Interfaces.Enums;
using ZalriLio.Oracle.SchemaCompare.ObjectModel.Interfaces.Storage;

namespace ZalriLio.Oracle.SchemaCompare.ObjectModel.DatabaseObjects
{
    internal abstract class Partition : SegmentStorage, IPartition, IInMemory
    {
        #region Name Implementation

        public string Name { get; }

        #endregion

		#region Value Implementation

        public string Value { get; }

        #endregion

        #region PartNumber Implementation

        public int PartNumber { get; }

        #endregion

        #region SystemName Implementation
        public bool SystemName { get; }

        /// <summary>
        /// True for null or for any name starting with sys_p in any letter case: SYS_P1234 gives
        /// true and Q1_2020 gives false.
        /// </summary>
        public static bool IsSystemName(string name)
        {
            return (name == null || name.StartsWith("sys_p", StringComparison.InvariantCultureIgnoreCase));
        }

        #endregion

        #region PartitionIndexing Implementation

        public PartitionIndexing PartitionIndexing { get; }
        #endregion

        #region CompressionLevel
        public CompressionLevel CompressionLevel
        {
            get; set;
        }
        #endregion

        #region IInMemory Members
        public bool InMemory
        {
            get; set;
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

        internal Partition(string name, string value, int partNumber) : this(name, value, partNumber, PartitionIndexing.None, null)
        {}

        internal Partition(string name, string value, int partNumber, PartitionIndexing partitionIndexing, IInMemory im)
        {
            // SystemName is computed from the name as passed, before a null name is replaced. An
            // unnamed partition therefore counts as a system name and gets a fresh GUID string as
            // its Name, so each such Name is distinct.
            SystemName = IsSystemName(name);
			Name = name ?? Guid.NewGuid().ToString();
            Value = value;
            PartNumber = partNumber;
            PartitionIndexing = partitionIndexing;
            // Without an IInMemory source, the in-memory properties keep their defaults: false and
            // each enum's default value.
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
