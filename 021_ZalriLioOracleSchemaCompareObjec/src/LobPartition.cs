/*
 * Partition storage for one LOB column. Loaded values are kept in nullable fields, and the getters
 * return null instead of them when the partitioning type is Hash. PctVersion and Freepools are
 * also null for SecureFile LOBs, and FreelistGroups is null whenever Freepools has a value.
 * IsNonDefault reads these getters to decide whether the partition differs from a given segment
 * storage.
 */
using ZalriLio.Oracle.SchemaCompare.ObjectModel.Interfaces;
using ZalriLio.Oracle.SchemaCompare.ObjectModel.Interfaces.Enums;

namespace ZalriLio.Oracle.SchemaCompare.ObjectModel.DatabaseObjects
{
	internal sealed class LobPartition : Storage, ILobPartition
	{
		private readonly string m_ColumnName;
		private readonly LobType m_LobType;

		private readonly PartitioningType m_PartitioningType;
		/// <summary>
		/// The backing fields keep loaded values even when a getter hides them, so a null from a
		/// getter does not mean nothing was stored.
		/// </summary>
		private bool? m_InRowStorage;
		private int? m_Chunk;
		private byte? m_PctVersion;
		private decimal? m_Freepools;
		private LobCache? m_Cache;
        private LobCompression? m_Compression;
        private bool? m_Deduplicate;

		/// <summary>
		/// partitioningType is fixed here and drives every Hash check below.
		/// </summary>
		internal LobPartition(string columnName, LobType lobType, PartitioningType partitioningType)
		{
			m_ColumnName = columnName;
			m_LobType = lobType;
		    m_PartitioningType = partitioningType;
		}

		public string ColumnName
		{
			get { return m_ColumnName; }
		}

		public LobType LobType
		{
			get { return m_LobType; }
		}

		public XmlTypeStorageTypeEnum? XmlTypeStorageType { get; internal set; }

		public string SegmentName { get; set; }

		public bool SecureFile { get; internal set; }

		public bool? InRowStorage
		{
			get { return (m_PartitioningType == PartitioningType.Hash) ? (null) : (m_InRowStorage); }
			internal set { m_InRowStorage = value; }
		}

		public int? Chunk
		{
			get { return (m_PartitioningType == PartitioningType.Hash) ? (null) : (m_Chunk); }
			internal set { m_Chunk = value; }
		}

		public byte? PctVersion
		{
			// For example, with a stored PctVersion of 10 the getter returns null when SecureFile
			// is true, and 10 when SecureFile is false and the partitioning type is not Hash.
			get { return ((m_PartitioningType == PartitioningType.Hash) || SecureFile) ? (null) : (m_PctVersion); }
			internal set { m_PctVersion = value; }
		}

		public decimal? Freepools
		{
			get { return ((m_PartitioningType == PartitioningType.Hash) || SecureFile) ? (null) : (m_Freepools); }
			internal set { m_Freepools = value; }
		}

		public LobCache? Cache
		{
			get { return (m_PartitioningType == PartitioningType.Hash) ? (null) : (m_Cache); }
			internal set { m_Cache = value; }
		}

		public LobCompression? Compression
		{
			get { return (m_PartitioningType == PartitioningType.Hash) ? (null) : (m_Compression); }
			internal set { m_Compression = value; }
		}

		public bool? Deduplicate
		{
			get { return (m_PartitioningType == PartitioningType.Hash) ? (null) : (m_Deduplicate); }
			internal set { m_Deduplicate = value; }
		}

		public override decimal? InitialExtent
		{
			get
			{
			    return m_PartitioningType == PartitioningType.Hash ? (decimal?) null : base.InitialExtent;
			}
		}

		public override decimal? NextExtent
		{
			get
			{
			    return m_PartitioningType == PartitioningType.Hash ? (decimal?) null : base.NextExtent;
			}
		}

		public override decimal? MinExtents
		{
			get
			{
			    return m_PartitioningType == PartitioningType.Hash ? (decimal?) null : base.MinExtents;
			}
		}

		public override decimal? MaxExtents
		{
			get
			{
			    return m_PartitioningType == PartitioningType.Hash ? (decimal?) null : base.MaxExtents;
			}
		}

		public override decimal? FreeLists
		{
			get
			{
			    return m_PartitioningType == PartitioningType.Hash ? (decimal?) null : base.FreeLists;
			}
		}

		public override decimal? FreelistGroups
		{
			get
			{
				// Freepools is null for SecureFile partitions, so in that case FreelistGroups
				// comes from the base unless the partitioning type is Hash.
				return m_PartitioningType == PartitioningType.Hash || Freepools != null ? (decimal?)null : base.FreelistGroups;
			}
		}

		public override bool? Logging
		{
			get
			{
			    return m_PartitioningType == PartitioningType.Hash ? (bool?) null : base.Logging;
			}
		}

		/// <summary>
		/// Returns false only when the tablespace matches and every LOB-specific attribute, as read
		/// through the getters, is unset; a compression of None also counts as unset. In every
		/// other case it returns true.
		/// </summary>
		public bool IsNonDefault(SegmentStorage segmentStorage)
		{
			// Because the getters return null under Hash, a Hash partition counts as default when
			// it is in the same tablespace, is not SecureFile and has no PctIncrease. A null
			// segmentStorage throws NullReferenceException.
			if (segmentStorage.Tablespace == Tablespace && !SecureFile && Cache == null && Chunk == null
				&& (Compression == null || Compression == LobCompression.None) && Deduplicate == null && FreeLists == null && FreelistGroups == null
				&& Freepools == null && InRowStorage == null && PctIncrease == null && PctVersion == null)
			{
				return false;
			}
			return true;
		}
	}
}
