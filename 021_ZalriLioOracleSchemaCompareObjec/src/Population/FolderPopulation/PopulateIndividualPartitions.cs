/*
 * Turns the parser's partition descriptions for a partitioned table into storage-model partition
 * objects and hands each one back to the caller. Populate walks the partitions in order and asks a
 * caller-supplied factory to create each segment. It copies the physical attributes, then adds
 * settings for the segment's runtime type: compression and overflow for index-organized
 * partitions, and compression and subpartitions for heap partitions. LOB partitions are attached
 * next, and only then is the segment passed to the caller's add action. In-memory and compression
 * settings a partition leaves out are taken from its parent, and the owning storage's compression
 * level is shared as that parent default.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ZalriLio.Oracle.SchemaCompare.ObjectModel.DatabaseObjects;
using ZalriLio.Oracle.SchemaCompare.ObjectModel.Interfaces.Enums;
using ZalriLio.Oracle.SchemaCompare.ObjectModel.Interfaces.Storage;
using ZalriLio.Oracle.SchemaCompare.Parser.Interfaces;
using ZalriLio.Oracle.Utils;

namespace ZalriLio.Oracle.SchemaCompare.ObjectModel.Population.FolderPopulation
{
    using IPartition = ZalriLio.Oracle.SchemaCompare.Parser.Interfaces.IPartition;
	internal class PopulateIndividualPartitions
	{
		public PopulateIndividualPartitions(PartitionedStorage partitionedStorage, string sourceFile)
		{
			m_PartitionedStorage = partitionedStorage;
			m_SourceFile = sourceFile;
		}

		/// <summary>
		/// The factory receives name, high bound text, zero-based position, subpartition count,
		/// parsed indexing and effective in-memory settings; the add action is called once per
		/// partition, after it is fully populated.
		/// </summary>
		internal void Populate(List<IPartition> partitions, TableStoredObject storedObject, Func<string, string, int, int, PartitionIndexing, IInMemory, SegmentStorage> createPartitionFunc, Action<SegmentStorage> addPartitionAction, PartitioningType partitionType, PartitioningType subPartitionType)
		{
			int partitionPosition = 0;
			foreach (var partition in partitions)
			{
				// The table's own in-memory settings act as defaults for any in-memory option the
				// partition leaves unspecified.
				var inMemory = storedObject as IInMemory;
				var effectiveInMemoryProperties = GetEffectiveInMemoryProperties(partition, inMemory);

				var partitionHighBoundValue = partition.Value(m_SourceFile);
				// Post-increment gives the first partition position 0, the second 1, and so on; a
				// null subpartition list is passed as count 0.
				var segmentPartition = createPartitionFunc(partition.Name, partitionHighBoundValue, partitionPosition++,
					partition.Subpartitions?.Count() ?? 0, PartitionIndexing.Parse(partition.PartitionIndexing),
					effectiveInMemoryProperties);
				PopulatePartitionSegmentStorage(segmentPartition, partition);

				// Both type checks run independently, so a segment of neither type gets only the
				// common storage attributes and LOB partitions.
				var iotPartition = segmentPartition as IOTPartition;
				if (iotPartition != null)
					PopulateIOTPartition(partition, iotPartition, m_PartitionedStorage.CompressionLevel);

				var heapTablePartition = segmentPartition as HeapTablePartition;
				if (heapTablePartition != null)
					PopulateHeapTablePartition(m_SourceFile, partition, heapTablePartition, m_PartitionedStorage.CompressionLevel);

				if (partition.LobStorages != null)
				{
					foreach (var lobStorage in partition.LobStorages)
					{
						PopulateLobPartition(lobStorage, partitionType, subPartitionType, partition, segmentPartition);
					}
				}
				addPartitionAction(segmentPartition);
			}
		}

		private static void PopulatePartitionSegmentStorage(SegmentStorage segmentStorage, IPartition partition)
		{
			segmentStorage.Tablespace = partition.Tablespace;
			segmentStorage.IniTrans = partition.IniTrans;
			segmentStorage.PctFree = partition.PctFree;
			segmentStorage.PctUsed = partition.PctUsed;
			segmentStorage.Logging = partition.Logging;
			// Without a storage clause, the extent, freelist and buffer pool values stay as the
			// factory created them.
			if (partition.StorageClause != null)
			{
				segmentStorage.MinExtents = partition.StorageClause.MinExtents;
				segmentStorage.NextExtent = partition.StorageClause.NextExtent;
				segmentStorage.InitialExtent = partition.StorageClause.InitialExtent;
				segmentStorage.MaxExtents = partition.StorageClause.MaxExtents;
				segmentStorage.FreeLists = partition.StorageClause.FreeLists;
				segmentStorage.FreelistGroups = partition.StorageClause.FreeListGroups;
				segmentStorage.PctIncrease = partition.StorageClause.PctIncrease;
				segmentStorage.BufferPool = EnumUtils.ParseNullEnumValue<BufferPool>(partition.StorageClause.BufferPool);
			}
		}

		/// <summary>
		/// Builds a new object rather than editing the parent, resolving each option on its own.
		/// For example, a clause giving only a priority gets that parsed priority while InMemory,
		/// compression, distribution and duplication come from the parent.
		/// </summary>
		private static IInMemory GetEffectiveInMemoryProperties(IInMemoryTableClause inMemoryClause, IInMemory parentInMemoryProperties)
		{
			var effectiveInMemoryTableClause = new InMemoryProperties();

			effectiveInMemoryTableClause.InMemory = inMemoryClause.InMemory ?? parentInMemoryProperties.InMemory;
			effectiveInMemoryTableClause.InMemoryMemCompress = inMemoryClause.InMemoryMemCompress != null
				? InMemoryMemCompress.Parse(inMemoryClause.InMemoryMemCompress)
				: parentInMemoryProperties.InMemoryMemCompress;
			effectiveInMemoryTableClause.InMemoryPriority = inMemoryClause.InMemoryPriority != null
				? InMemoryPriority.Parse(inMemoryClause.InMemoryPriority)
				: parentInMemoryProperties.InMemoryPriority;
			effectiveInMemoryTableClause.InMemoryDistribute = inMemoryClause.InMemoryDistribute != null
				? InMemoryDistribute.Parse(inMemoryClause.InMemoryDistribute)
				: parentInMemoryProperties.InMemoryDistribute;
			effectiveInMemoryTableClause.InMemoryDuplicate = inMemoryClause.InMemoryDuplicate != null
				? InMemoryDuplicate.Parse(inMemoryClause.InMemoryDuplicate)
				: parentInMemoryProperties.InMemoryDuplicate;

			return effectiveInMemoryTableClause;
		}

		private static void PopulateIOTPartition(IPartition partition, IOTPartition iotPartition, CompressionLevel parentCompressionLevel)
		{
			// An explicit level is parsed; otherwise the result is NoCompress only when the parent
			// is NoCompress, and RowStoreBasic for any other parent level.
			if (partition.Compression != null && partition.Compression.CompressionLevel != null)
				iotPartition.CompressionLevel = CompressionLevel.Parse(partition.Compression.CompressionLevel);
			else
				iotPartition.CompressionLevel = parentCompressionLevel == Interfaces.Enums.CompressionLevel.NoCompress
					? Interfaces.Enums.CompressionLevel.NoCompress
					: Interfaces.Enums.CompressionLevel.RowStoreBasic;

			// An overflow segment is created only when the partition declares an overflow clause;
			// otherwise OverflowStorage is left untouched.
			if (partition.Overflow != null)
			{
				var overflowStorage = new SegmentStorage();
				iotPartition.OverflowStorage = overflowStorage;
				overflowStorage.Logging = partition.Overflow.Logging;
				overflowStorage.PctFree = partition.Overflow.PctFree;
				overflowStorage.PctUsed = partition.Overflow.PctUsed;
				overflowStorage.IniTrans = partition.Overflow.IniTrans;
				overflowStorage.Tablespace = partition.Overflow.Tablespace;
				var overflowSegmentStorageClause = partition.Overflow.StorageClause;
				if (overflowSegmentStorageClause != null)
				{
					overflowStorage.InitialExtent = overflowSegmentStorageClause.InitialExtent;
					overflowStorage.NextExtent = overflowSegmentStorageClause.NextExtent;
					overflowStorage.MinExtents = overflowSegmentStorageClause.MinExtents;
					overflowStorage.MaxExtents = overflowSegmentStorageClause.MaxExtents;
					overflowStorage.FreeLists = overflowSegmentStorageClause.FreeLists;
					overflowStorage.FreelistGroups = overflowSegmentStorageClause.FreeListGroups;
					overflowStorage.PctIncrease = overflowSegmentStorageClause.PctIncrease;
					overflowStorage.BufferPool = EnumUtils.ParseNullEnumValue<BufferPool>(overflowSegmentStorageClause.BufferPool);
				}
			}
		}

		private static void PopulateHeapTablePartition(string sourceFile, IPartition partition, HeapTablePartition heapTablePartition, CompressionLevel parentCompressionLevel)
		{
			// A heap partition either converts its own compression clause or inherits the parent
			// level unchanged.
			var tableCompression = partition.Compression;
			if (tableCompression != null)
				heapTablePartition.CompressionLevel = StorageConverters.ConvertTableCompression(tableCompression);
			else
				heapTablePartition.CompressionLevel = parentCompressionLevel;

			if (partition.Subpartitions != null)
			{
				// Subpartition positions restart at 0 for every partition and are independent of
				// the partition's position.
				var subpartitionPosition = 0;
				foreach (var subpartition in partition.Subpartitions)
				{
					// The parent here is the heap partition, whose in-memory values were already
					// resolved against the table, so the defaults chain from table to partition to
					// subpartition.
					var effectiveInMemoryProperties = GetEffectiveInMemoryProperties(subpartition, heapTablePartition);
					var subpartitionHighBoundValue = subpartition.Value(sourceFile);
					var heapTableSubpartition = new HeapTableSubpartition(subpartition.Name, subpartitionHighBoundValue, subpartitionPosition++,
						PartitionIndexing.Parse(subpartition.PartitionIndexing), effectiveInMemoryProperties)
					{
						Tablespace = subpartition.Tablespace
					};
					// This must follow the partition's own compression assignment above, because a
					// subpartition without a clause inherits that resolved value.
					heapTableSubpartition.CompressionLevel = subpartition.Compression != null
						? StorageConverters.ConvertTableCompression(subpartition.Compression)
						: heapTablePartition.CompressionLevel;

					if (subpartition.LobStorages != null)
					{
						foreach (var lobStorage in subpartition.LobStorages)
						{
							// Only the first LOB item name is used, and a LOB subpartition keeps
							// just the SecureFile and tablespace settings.
							var lobSubpartition = new LobSubpartition(lobStorage.LobItems.First(), StorageConverters.ConvertLobType(lobStorage.LobType))
							{
								SecureFile = lobStorage.LobParameters.SecureFile,
								Tablespace = lobStorage.LobParameters.Tablespace
							};
							heapTableSubpartition.LobSubpartitions.Add(lobSubpartition);
						}
					}

					// The subpartition is added only after its compression and LOB subpartitions
					// are set.
					heapTablePartition.Subpartitions.Add(heapTableSubpartition);
				}
			}
		}

		/// <summary>
		/// Creates one LOB partition from a LOB storage clause and attaches it to the given
		/// segment, applying tablespace, compression and storage-clause settings.
		/// </summary>
		private static void PopulateLobPartition(ILobStorage lobStorage, PartitioningType partitionType, PartitioningType subPartitionType, IPartition partition, SegmentStorage segmentStorage)
		{
			var lobType = StorageConverters.ConvertLobType(lobStorage.LobType);
			var lobPartition = new LobPartition(lobStorage.LobItems.First(), lobType, partitionType)
			{
				InRowStorage = lobStorage.LobParameters.InRowStorage,
				SecureFile = lobStorage.LobParameters.SecureFile,
				Tablespace = lobStorage.LobParameters.Tablespace,
				Chunk = lobStorage.LobParameters.Chunk,
				PctVersion = lobStorage.LobParameters.PctVersion,
				Freepools = lobStorage.LobParameters.Freepools,
				Cache = EnumUtils.ParseEnumValue<LobCache>(lobStorage.LobParameters.Cache),
				Logging = lobStorage.LobParameters.Logging,
				Deduplicate = lobStorage.LobParameters.Deduplicate
			};

			// A LOB with no tablespace inherits the partition's tablespace only when there is no
			// subpartitioning, and not for an XMLType LOB under hash partitioning. For example,
			// range partitioning without subpartitions inherits it, but adding list subpartitions
			// leaves it null.
			if (lobPartition.Tablespace == null &&
				!(lobStorage.LobType == Parser.Interfaces.LobType.Xmltype && partitionType == PartitioningType.Hash) &&
				(subPartitionType == PartitioningType.None))
			{
				lobPartition.Tablespace = partition.Tablespace;
			}

			// Compression is set only when the text is present and parses as a LobCompression
			// value; otherwise the property keeps its default.
			if (lobStorage.LobParameters.Compression != null && EnumUtils.TryParseEnumValue<LobCompression>(lobStorage.LobParameters.Compression, out var compression))
				lobPartition.Compression = compression;

			// As with table partitions, the extent and freelist values are copied only when a
			// storage clause exists.
			var storage = lobStorage.LobParameters.StorageClause;
			if (storage != null)
			{
				lobPartition.FreeLists = storage.FreeLists;
				lobPartition.FreelistGroups = storage.FreeListGroups;
				lobPartition.PctIncrease = storage.PctIncrease;
				lobPartition.MaxExtents = storage.MaxExtents;
				lobPartition.MinExtents = storage.MinExtents;
				lobPartition.InitialExtent = storage.InitialExtent;
				lobPartition.NextExtent = storage.NextExtent;
				lobPartition.BufferPool = EnumUtils.ParseEnumValue<BufferPool>(storage.BufferPool);
			}
			// The LOB partition belongs to the segment passed in, so it appears on the partition
			// given to the add action.
			segmentStorage.LobPartitions.Add(lobPartition);
		}

		/// <summary>
		/// Its CompressionLevel is read for every partition as the fallback for IOT and heap
		/// partitions that give no compression.
		/// </summary>
		private readonly PartitionedStorage m_PartitionedStorage;
		/// <summary>
		/// Passed to each partition's and subpartition's Value call when the high bound text is
		/// taken.
		/// </summary>
		private readonly string m_SourceFile;
	}
}
