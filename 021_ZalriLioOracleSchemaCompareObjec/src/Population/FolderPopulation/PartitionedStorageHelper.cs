using System;
using System.Collections.Generic;
using System.Linq;
using ZalriLio.Oracle.Common;
using ZalriLio.Oracle.Common.Datatypes;
using ZalriLio.Oracle.SchemaCompare.ObjectModel.DatabaseObjects;
using ZalriLio.Oracle.SchemaCompare.ObjectModel.Interfaces.Enums;
using ZalriLio.Oracle.SchemaCompare.Parser.Interfaces;
using ZalriLio.Oracle.Utils;
using ILobPartition = ZalriLio.Oracle.SchemaCompare.ObjectModel.ILobPartition;

namespace ZalriLio.Oracle.SchemaCompare.ObjectModel.Population.FolderPopulation
{
	using NestedTable = ZalriLio.Oracle.Common.Datatypes.NestedTable;
	/// <summary>
	/// Helpers that copy parsed storage clauses into the model, filling in values the definition
	/// leaves out with defaults.
	/// </summary>
	internal class PartitionedStorageHelper
	{
		/// <summary>
		/// Fills out physical properties which are shared between tables and partitions (the full range is extracted)
		/// </summary>
		/// <param name="temporaryTable">Whether the table is temporary that we are processing</param>
		/// <param name="tableStorage">The physical storage of the table or partition extracted from the parse tree</param>
		/// <param name="physicalProperties">Common properties of a partition</param>
		/// <param name="partitionsAvailable">Whether or not the specified storage will have partitions applied to it</param>
		public static void PopulateHeapStorage(bool temporaryTable, SegmentStorage tableStorage, ITablePhysicalProperties physicalProperties, bool partitionsAvailable)
		{
			int defaultExtentNumber = 1;
			// An unset logging value stays null so it compares as the default, except on temporary
			// tables, which get an explicit false.
			tableStorage.Logging = physicalProperties.Logging ?? (temporaryTable ? (bool?) false : null);
			// This runs after the first assignment because it tests whether logging is still unset
			// after the temporary-table default has been applied.
			if (LoggingRequired(tableStorage, partitionsAvailable))
			{
				tableStorage.Logging = true;
			}

			// Missing values fall back to defaults: PctFree 10 and IniTrans 1. PctUsed is 40 only
			// for temporary tables and is otherwise left null.
			tableStorage.PctFree = physicalProperties.PctFree ?? 10;
			tableStorage.IniTrans = physicalProperties.IniTrans ?? 1;
			tableStorage.PctUsed = physicalProperties.PctUsed ?? (temporaryTable ? 40 : (byte?) null);
			tableStorage.Tablespace = physicalProperties.Tablespace;
			var storageClause = physicalProperties.StorageClause;
			if (null != storageClause)
			{
				tableStorage.InitialExtent = storageClause.InitialExtent;
				tableStorage.NextExtent = storageClause.NextExtent;
				tableStorage.MinExtents = storageClause.MinExtents;
				tableStorage.MaxExtents = storageClause.MaxExtents;
				// Free lists and free list groups default to 1 whether or not a storage clause is
				// present, so the two branches produce the same values for these.
				tableStorage.FreeLists = storageClause.FreeLists ?? 1;
				tableStorage.FreelistGroups = storageClause.FreeListGroups ?? 1;
				tableStorage.PctIncrease = storageClause.PctIncrease;
				tableStorage.BufferPool = EnumUtils.ParseNullEnumValue<BufferPool>(storageClause.BufferPool);
			}
			else
			//apply defaults
			{
				tableStorage.FreeLists = defaultExtentNumber;
				tableStorage.FreelistGroups = defaultExtentNumber;
			}

			// Only storage types that implement ICompression get a level, and a missing
			// compression clause becomes NoCompress rather than null.
			var logging = tableStorage as ICompression;
			if (logging != null)
			{
				logging.CompressionLevel = physicalProperties.Compression == null
					? CompressionLevel.NoCompress
					: StorageConverters.ConvertTableCompression(physicalProperties.Compression);
			}
		}

		public static void PopulateColumnStorage(SegmentStorage tableStorage, IColumnProperties columnProperties, bool temporary, DatabaseVersion databaseVersion)
		{
			// A null LOB list means no LOB segments. Each entry must have at least one LobItem,
			// because First throws on an empty list.
			if (columnProperties.LobStorages == null) return;

			foreach (var lobStorage in columnProperties.LobStorages)
			{
				var lobType = StorageConverters.ConvertLobType(lobStorage.LobType);
				var partition = new LobPartition(lobStorage.LobItems.First(), lobType, PartitioningType.None)
				{
					InRowStorage = lobStorage.LobParameters.InRowStorage,
					SecureFile = lobStorage.LobParameters.SecureFile,
					Tablespace = lobStorage.LobParameters.Tablespace ??
								 tableStorage.Tablespace ??
								 (temporary ? "TEMP" : null), //Defaults to TEMP for global temporary tables
					Chunk = lobStorage.LobParameters.Chunk,
					PctVersion = lobStorage.LobParameters.PctVersion,
					Freepools = lobStorage.LobParameters.Freepools,
					Cache = EnumUtils.ParseEnumValue<LobCache>(lobStorage.LobParameters.Cache),

					// If the original lob declaration didn't specify logging, it defaults to "logging",
					// unless the owning object is a temporary table, in which case it defaults to "no logging"
					Logging = lobStorage.LobParameters.Logging ?? (temporary ? (bool?) false : null),

					Deduplicate = lobStorage.LobParameters.Deduplicate,
					SegmentName = lobStorage.LobSegname
				};

				// Only XMLType LOBs carry a storage type. A value the switch does not map throws
				// instead of being silently dropped.
				if (lobStorage is Parser.Interfaces.IXmlTypeLobStorage)
				{
					partition.XmlTypeStorageType = ((Parser.Interfaces.IXmlTypeLobStorage)lobStorage).XmlTypeStorageType switch
					{
						Parser.Interfaces.IXmlTypeLobStorage.XmlTypeStorageTypeEnum.Clob => XmlTypeStorageTypeEnum.Clob,
						Parser.Interfaces.IXmlTypeLobStorage.XmlTypeStorageTypeEnum.BinaryXml => XmlTypeStorageTypeEnum.BinaryXml,
						_ => throw new ArgumentOutOfRangeException("Unrecognized XmlTypeStorageType"),
					};
				}

				// Compression text that does not parse as a LobCompression is ignored, which
				// leaves the partition's default.
				if (lobStorage.LobParameters.Compression != null && EnumUtils.TryParseEnumValue(lobStorage.LobParameters.Compression, out LobCompression compression))
				{
					partition.Compression = compression;
				}
				// Unlike heap storage, LOB storage clause values are copied without defaults, so a
				// missing free list count stays as parsed.
				if (null != lobStorage.LobParameters.StorageClause)
				{
					partition.FreeLists = lobStorage.LobParameters.StorageClause.FreeLists;
					partition.FreelistGroups = lobStorage.LobParameters.StorageClause.FreeListGroups;
					partition.PctIncrease = lobStorage.LobParameters.StorageClause.PctIncrease;
					partition.MaxExtents = lobStorage.LobParameters.StorageClause.MaxExtents;
					partition.MinExtents = lobStorage.LobParameters.StorageClause.MinExtents;
					partition.InitialExtent = lobStorage.LobParameters.StorageClause.InitialExtent;
					partition.NextExtent = lobStorage.LobParameters.StorageClause.NextExtent;
					partition.BufferPool =
						EnumUtils.ParseEnumValue<BufferPool>(lobStorage.LobParameters.StorageClause.BufferPool);
				}
				// LOB segments are collected on the owning storage so that later tablespace
				// inheritance can look them up by column name.
				tableStorage.LobPartitions.Add(partition);
			}
		}

		/// <summary>
		/// Populates the nested table properties into the specified table.
		/// </summary>
		/// <param name="table">The table to add the nested table properties to.</param>
		/// <param name="columnProperties">The column properties.</param>
		public static void PopulateNestedTableProperties(TableStoredObject table, IColumnProperties columnProperties)
		{
			if (columnProperties.NestedTables == null) return;

			foreach (var nestedTableProperties in columnProperties.NestedTables)
			{
				// The column name is upper-cased and stripped of double quotes before the lookup;
				// the indexer must resolve that name.
				var column = table.Columns[StringUtils.StripDoubleQuotes(nestedTableProperties.ColumnName.ToUpper(), false)];

				if (column.Datatype is NestedTable nestedTable)
				{
					// We do not support nested tables or varrays of unknown element type at the moment, only the storage clause
					nestedTable.NestedTableName = nestedTableProperties.NestedTableName;
					// The owner is set to the parsed column name as given, not to a schema.
					nestedTable.NestedTableOwner = nestedTableProperties.ColumnName;
				}

				// A column parsed as a PL/SQL type is replaced by a nested table over the same
				// type and marked virtual, so it compares as a nested-table column.
				if (column.Datatype is PLSQLType plsqlTable)
				{
					// We do not support nested tables or varrays of unknown element type at the moment, only the storage clause
					var parsedNestedTable = new NestedTable(plsqlTable.TypeSchema, plsqlTable.TypeName)
					{
						NestedTableName = nestedTableProperties.NestedTableName,
						NestedTableOwner = nestedTableProperties.ColumnName
					};
					column.Virtual = true;
					column.Datatype = parsedNestedTable;
				}
			}
		}

		/// <summary>
		/// Adjusts which tablespaces partitions and their LOB partitions should be on.
		/// 
		/// In Oracle, partitions can have specified tablespaces which indicate what tablespaces the partitions should "live" on,
		/// however, LOB partitions must all be in the same tablespace, as such any LOB partitions on a partition
		/// will need to inherit the tablespace from the owning partition, regardless of whether or not the tablespace of the
		/// LOB was specified originally.
		/// </summary>
		/// <param name="partitionedStorage"></param>
		public static void SortOutPartitionTablespaces(PartitionedStorage partitionedStorage)
		{
			if (partitionedStorage == null)
			{
				return;
			}

			// Index LOBs have their tablespace cleared first, so the inheritance step below treats
			// them as unset.
			if (partitionedStorage is PartitionedIndexStorage)
			{
				// Partitioned Indexes do not support tablespaces or storage being specified on LOB partitions

				// If a user attempted to specify these on a LOB partition then the ObjectPopulator will throw an exception so this code
				// won't cover that case.

				// Here we remove the tablespace (or inherited defaults) if they are present.
				RemoveTablespaceFromLobPartitions(partitionedStorage);
			}

			// This runs for all partitioned storage, including indexes, after the clearing step.
			UseRootTablespaceForParitionLobs(partitionedStorage);

			// Subpartition LOB inheritance only makes sense when a subpartitioning type exists.
			if (partitionedStorage.SubpartitioningType != PartitioningType.None)
			{
				UseRootTablespaceForSubpartitionVarrayLobs(partitionedStorage);
			}
		}

		private static void RemoveTablespaceFromLobPartitions(SegmentStorage partitionedStorage)
		{
			// Only plain LOBs are cleared; varray, opaque and XMLType entries keep their
			// tablespace.
			foreach (var lob in partitionedStorage.LobPartitions.OfType<LobPartition>()
				.Where(l => l.LobType == LobType.Lob))
			{
				lob.Tablespace = null;
			}
		}

		private static void UseRootTablespaceForParitionLobs(PartitionedStorage partitionedStorage)
		{
			Dictionary<string, string> lobTablespacesByColumnName = null;

			// This is evaluated lazily. The dictionary is built only once a partition LOB with no
			// tablespace is found, so storage where every LOB has a tablespace never builds it.
			var lobsWithoutParentTablespace = partitionedStorage.GetPartitions()
				.SelectMany(partition => partition.LobPartitions.Where(l => l.Tablespace == null).OfType<LobPartition>());

			foreach (var lob in lobsWithoutParentTablespace)
			{
				if (lobTablespacesByColumnName == null)
				{
					// ToDictionary throws if two root LOB entries with a tablespace share a column
					// name.
					lobTablespacesByColumnName = partitionedStorage.LobPartitions
						.Where(l => l.Tablespace != null)
						.ToDictionary(l => l.ColumnName, l => l.Tablespace);
				}

				if (lobTablespacesByColumnName.TryGetValue(lob.ColumnName, out var tablespace))
				{
					// A root LOB tablespace equal to the table's own tablespace is not copied, so
					// the partition LOB keeps the null that stands for inheriting it.
					if (tablespace != partitionedStorage.Tablespace)
						lob.Tablespace = tablespace;
				}
			}
		}

		private static void UseRootTablespaceForSubpartitionVarrayLobs(PartitionedStorage partitionedStorage)
		{
			var heapTableStorage = partitionedStorage as IPartitionedHeapTableStorage;
			if (heapTableStorage == null)
			{
				return;
			}

			foreach (var partition in heapTableStorage.Partitions)
			{
				// The lookup is rebuilt for each partition because subpartition LOBs inherit from
				// their own partition's LOB entries.
				Dictionary<string, string> lobTablespacesByColumnName = null;

				foreach (var heapTapblePartition in partition.Subpartitions)
				{
					var lobsWithoutTablespace = heapTapblePartition.LobSubpartitions
						.Where(l => l.LobType == LobType.Varray && l.Tablespace == null)
						.OfType<LobSubpartition>();

					foreach (var lob in lobsWithoutTablespace)
					{
						if (lobTablespacesByColumnName == null)
						{
							lobTablespacesByColumnName = partition.LobPartitions
								.Where(l => l.Tablespace != null)
								.ToDictionary(l => l.ColumnName, l => l.Tablespace);
						}

						// When the partition has no LOB tablespace for the column, the
						// subpartition's own tablespace is used instead, so every varray
						// subpartition LOB ends with a value.
						if (lobTablespacesByColumnName.TryGetValue(lob.ColumnName, out var tablespace))
							lob.Tablespace = tablespace;
						else
							lob.Tablespace = heapTapblePartition.Tablespace;
					}
				}
			}
		}


		/// <summary>
		/// Determines whether logging is required.
		/// </summary>
		/// <param name="tableStorage">The tablespace</param>
		/// <param name="partitionsAvailable">Whether the storage has partitions</param>
		/// <returns>true, if logging is required, otherwise false.</returns>
		private static bool LoggingRequired(SegmentStorage tableStorage, bool partitionsAvailable)
		{
			// Logging is forced on only when storage-logging or all-storage options are enabled,
			// nothing set it explicitly, and the storage has no partitions.
			return (SchemaObject.Options[Option.IncludeStorageLogging] || SchemaObject.Options[Option.IncludeAllStorage])
				   && !tableStorage.Logging.HasValue && !partitionsAvailable;
		}
	}
}
