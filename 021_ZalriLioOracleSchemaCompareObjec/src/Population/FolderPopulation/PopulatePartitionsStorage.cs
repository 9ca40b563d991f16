/*
 * Builds the partitioned storage model for a table or materialized view from parsed partition
 * properties. PopulatePartitions filters the parsed partitions and asks GetPartitionedStorage for
 * a storage object. That call also returns two delegates: one builds a partition object and the
 * other appends it to that storage's partition list. The method then copies partition key columns
 * and compression onto the storage and hands the list and both delegates to
 * PopulateIndividualPartitions. Index-organized objects get index storage with IOT partitions;
 * tables and materialized views get heap storage, with a filled subpartition template and the
 * storage assigned to the object.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ZalriLio.Oracle.SchemaCompare.ObjectModel.DatabaseObjects;
using ZalriLio.Oracle.SchemaCompare.Parser.Interfaces;
using ZalriLio.Shared.Utils;
using ZalriLio.Shared.Utils.ExtensionMethods;
using ZalriLio.Shared.Utils.Exceptions;
using ZalriLio.Oracle.SchemaCompare.ObjectModel.Interfaces.Storage;
using ZalriLio.Oracle.SchemaCompare.ObjectModel.Interfaces.Enums;

namespace ZalriLio.Oracle.SchemaCompare.ObjectModel.Population.FolderPopulation
{
	internal class PopulatePartitionsStorage
	{
		/// <summary>
		/// Object being populated; cast to Table or MaterializedView to pick a path, and the heap
		/// paths overwrite its Storage.
		/// </summary>
		private readonly TableStoredObject m_TableStoredObject;
		/// <summary>
		/// Parsed properties supplying partitions, partition and subpartition fields and the
		/// partitioning types; cast to table or materialized view properties for the heap paths.
		/// </summary>
		private readonly ICommonProperties m_CommonProperties;
		/// <summary>
		/// Supplies the index-organization flag that takes precedence over the object type, and the
		/// compression settings.
		/// </summary>
		private readonly ITablePhysicalProperties m_PhysicalProperties;
		/// <summary>
		/// Passed to parser calls that evaluate interval expressions and partition values, and to
		/// PopulateIndividualPartitions.
		/// </summary>
		private readonly string m_SourceFile;

		public PopulatePartitionsStorage(TableStoredObject tableStoredObject, ICommonProperties commonProperties,
			ITablePhysicalProperties physicalProperties, string sourceFile)
		{
			this.m_TableStoredObject = tableStoredObject;
			this.m_CommonProperties = commonProperties;
			this.m_PhysicalProperties = physicalProperties;
			this.m_SourceFile = sourceFile;
		}

		/// <summary>
		/// The as-casts in these accessors yield null when the object or properties are of another
		/// kind, which is how GetPartitionedStorage tells tables from materialized views.
		/// </summary>
		private ZalriLio.Oracle.SchemaCompare.ObjectModel.DatabaseObjects.Table GetTable => this.m_TableStoredObject as ZalriLio.Oracle.SchemaCompare.ObjectModel.DatabaseObjects.Table;

		private ZalriLio.Oracle.SchemaCompare.Parser.Interfaces.ITableProperties GetTableProperties => this.m_CommonProperties as ZalriLio.Oracle.SchemaCompare.Parser.Interfaces.ITableProperties;

		private ZalriLio.Oracle.SchemaCompare.Parser.Interfaces.IMaterializedViewProperties GetMaterializedViewProperties => this.m_CommonProperties as ZalriLio.Oracle.SchemaCompare.Parser.Interfaces.IMaterializedViewProperties;

		private ZalriLio.Oracle.SchemaCompare.ObjectModel.DatabaseObjects.MaterializedView GetMaterializedView => this.m_TableStoredObject as ZalriLio.Oracle.SchemaCompare.ObjectModel.DatabaseObjects.MaterializedView;

		/// <summary>
		/// Both partitioning types are recomputed from the common properties on every access rather
		/// than cached.
		/// </summary>
		private ZalriLio.Oracle.SchemaCompare.ObjectModel.PartitioningType PartitionType => StorageConverters.GetPartitionType(this.m_CommonProperties);

		private ZalriLio.Oracle.SchemaCompare.ObjectModel.PartitioningType SubPartitionType => StorageConverters.GetSubPartitionType(this.m_CommonProperties);

		public ZalriLio.Oracle.SchemaCompare.ObjectModel.DatabaseObjects.PartitionedStorage PopulatePartitions()
		{
			// Unnamed partitions are dropped only when IgnoreSystemPartitions is set together with
			// IncludeAllStorage or IncludeStoragePartitioning; otherwise every parsed partition is
			// copied. The filtered count feeds the storage constructors, so with three parsed
			// partitions, one unnamed, and those options on, the storage is built for 2.
			List<ZalriLio.Oracle.SchemaCompare.Parser.Interfaces.IPartition> allPartitions = (ZalriLio.Oracle.SchemaCompare.ObjectModel.DatabaseObjects.SchemaObject.Options[ZalriLio.Oracle.SchemaCompare.ObjectModel.Option.IgnoreSystemPartitions] && (ZalriLio.Oracle.SchemaCompare.ObjectModel.DatabaseObjects.SchemaObject.Options[ZalriLio.Oracle.SchemaCompare.ObjectModel.Option.IncludeAllStorage] || ZalriLio.Oracle.SchemaCompare.ObjectModel.DatabaseObjects.SchemaObject.Options[ZalriLio.Oracle.SchemaCompare.ObjectModel.Option.IncludeStoragePartitioning])) ? this.m_CommonProperties.Partitions.Where((ZalriLio.Oracle.SchemaCompare.Parser.Interfaces.IPartition x) => (x.Name != null)).ToList() : this.m_CommonProperties.Partitions.ToList<ZalriLio.Oracle.SchemaCompare.Parser.Interfaces.IPartition>();
			Func<string, string, int, int, ZalriLio.Oracle.SchemaCompare.ObjectModel.Interfaces.Enums.PartitionIndexing, ZalriLio.Oracle.SchemaCompare.ObjectModel.Interfaces.Storage.IInMemory, ZalriLio.Oracle.SchemaCompare.ObjectModel.DatabaseObjects.SegmentStorage> createPartition;
			Action<ZalriLio.Oracle.SchemaCompare.ObjectModel.DatabaseObjects.SegmentStorage> addPartition;
			// Returns the storage and sets both delegates. If the object is none of the three
			// handled kinds, all three stay null.
			ZalriLio.Oracle.SchemaCompare.ObjectModel.DatabaseObjects.PartitionedStorage newPartitionedStorage = GetPartitionedStorage(allPartitions, out createPartition, out addPartition);
			// Partition fields and compression are set before individual partitions are populated.
			SetStorageProperties(newPartitionedStorage);
			PopulateIndividualPartitions populateIndividualPartitions = new PopulateIndividualPartitions(newPartitionedStorage, m_SourceFile);
			// Receives the same filtered list, the object, both delegates and the partitioning
			// types; the delegates are the only route shown here into the storage's partition
			// list.
			populateIndividualPartitions.Populate(allPartitions, m_TableStoredObject, createPartition, addPartition, PartitionType, SubPartitionType);
			return newPartitionedStorage;
		}

		private void SetStorageProperties(ZalriLio.Oracle.SchemaCompare.ObjectModel.DatabaseObjects.PartitionedStorage partitionedStorage)
		{
			// Reference partitioning skips this copy because the heap paths already filled
			// PartitionFields from the foreign key's columns. Subpartition fields are copied only
			// when a subpartition type is present.
			if (PartitionType != PartitioningType.Reference)
			{
				partitionedStorage.PartitionFields.AddRange(m_CommonProperties.PartitionFields);

				if (SubPartitionType != PartitioningType.None)
				{
					partitionedStorage.SubpartitionFields.AddRange(m_CommonProperties.SubPartitionFields);
				}
			}

			if (m_PhysicalProperties.Compression != null)
			{
				// Key compression wins over a compression level string; for example, a key
				// compression of 2 becomes PrefixCompression(2). A compression object with neither
				// set leaves CompressionLevel as the constructor left it.
				if (m_PhysicalProperties.Compression.KeyCompression.HasValue)
				{
					partitionedStorage.CompressionLevel = CompressionLevel.PrefixCompression(m_PhysicalProperties.Compression.KeyCompression.Value);
				}
				else if (m_PhysicalProperties.Compression.CompressionLevel != null)
				{
					partitionedStorage.CompressionLevel = CompressionLevel.Parse(m_PhysicalProperties.Compression.CompressionLevel);
				}
			}
			else
			{
				partitionedStorage.CompressionLevel = CompressionLevel.NoCompress;
			}
		}

		/// <summary>
		/// Checks run in order: index organization first, whatever the object type, then table,
		/// then materialized view.
		/// </summary>
		private ZalriLio.Oracle.SchemaCompare.ObjectModel.DatabaseObjects.PartitionedStorage GetPartitionedStorage(List<ZalriLio.Oracle.SchemaCompare.Parser.Interfaces.IPartition> partitions, out Func<string, string, int, int, ZalriLio.Oracle.SchemaCompare.ObjectModel.Interfaces.Enums.PartitionIndexing, ZalriLio.Oracle.SchemaCompare.ObjectModel.Interfaces.Storage.IInMemory, ZalriLio.Oracle.SchemaCompare.ObjectModel.DatabaseObjects.SegmentStorage> createPartition, out Action<ZalriLio.Oracle.SchemaCompare.ObjectModel.DatabaseObjects.SegmentStorage> addPartition)
		{
			ZalriLio.Oracle.SchemaCompare.ObjectModel.DatabaseObjects.PartitionedStorage result = null;
			createPartition = null;
			addPartition = null;

			if (m_PhysicalProperties.IndexOrganization)
			{
				// Unlike the heap paths, this path does not assign the storage to the object's
				// Storage property.
				result = PopulatePartitionsStorage.CreatePartitionedIndexStorage(PartitionType, SubPartitionType, partitions,out createPartition, out addPartition);
			}
			else if (GetTable != null)
			{
				result = CreatePartitionedHeapTableStorage(GetTable, GetTableProperties, PartitionType, SubPartitionType, partitions, out createPartition, out addPartition);
			}
			else if (GetMaterializedView != null)
			{
				result = CreatePartitionedHeapMvStorage(GetMaterializedView, GetMaterializedViewProperties, PartitionType, SubPartitionType, partitions, out createPartition, out addPartition);
			}

			return result;
		}


		/// <summary>
		/// The storage is built with the filtered partition count and false. The createPartition
		/// delegate ignores the subpartition count, indexing and in-memory arguments and always
		/// builds an IOTPartition.
		/// </summary>
		private static ZalriLio.Oracle.SchemaCompare.ObjectModel.DatabaseObjects.PartitionedStorage CreatePartitionedIndexStorage(ZalriLio.Oracle.SchemaCompare.ObjectModel.PartitioningType partitionType, ZalriLio.Oracle.SchemaCompare.ObjectModel.PartitioningType subPartitionType, List<ZalriLio.Oracle.SchemaCompare.Parser.Interfaces.IPartition> partitions, out Func<string, string, int, int, ZalriLio.Oracle.SchemaCompare.ObjectModel.Interfaces.Enums.PartitionIndexing, ZalriLio.Oracle.SchemaCompare.ObjectModel.Interfaces.Storage.IInMemory, ZalriLio.Oracle.SchemaCompare.ObjectModel.DatabaseObjects.SegmentStorage> createPartition, out Action<ZalriLio.Oracle.SchemaCompare.ObjectModel.DatabaseObjects.SegmentStorage> addPartition)
		{
			createPartition = null;
			addPartition = null;
			// Both delegates capture this storage instance and partitionType, so later calls
			// always build and add partitions for this storage.
			ZalriLio.Oracle.SchemaCompare.ObjectModel.DatabaseObjects.PartitionedIndexStorage partitionedIndexStorage = new ZalriLio.Oracle.SchemaCompare.ObjectModel.DatabaseObjects.PartitionedIndexStorage(partitionType, subPartitionType, partitions.Count, false);
			createPartition = delegate(string name, string value, int partNumber, int subPartCount, ZalriLio.Oracle.SchemaCompare.ObjectModel.Interfaces.Enums.PartitionIndexing partitionIndexing, ZalriLio.Oracle.SchemaCompare.ObjectModel.Interfaces.Storage.IInMemory im)
			{
				return new ZalriLio.Oracle.SchemaCompare.ObjectModel.DatabaseObjects.IOTPartition(name, value, partNumber, partitionType);
			};
			addPartition = delegate(ZalriLio.Oracle.SchemaCompare.ObjectModel.DatabaseObjects.SegmentStorage partition)
			{
				// The as-cast yields null for a partition not implementing IIndexPartition, and
				// that null is what gets added.
				partitionedIndexStorage.Partitions.Add(partition as ZalriLio.Oracle.SchemaCompare.ObjectModel.IIndexPartition);
			};
			return partitionedIndexStorage;
		}
		private ZalriLio.Oracle.SchemaCompare.ObjectModel.DatabaseObjects.PartitionedStorage CreatePartitionedHeapTableStorage(ZalriLio.Oracle.SchemaCompare.ObjectModel.DatabaseObjects.Table table, ZalriLio.Oracle.SchemaCompare.Parser.Interfaces.ITableProperties properties, ZalriLio.Oracle.SchemaCompare.ObjectModel.PartitioningType partitionType, ZalriLio.Oracle.SchemaCompare.ObjectModel.PartitioningType subPartitionType, List<ZalriLio.Oracle.SchemaCompare.Parser.Interfaces.IPartition> partitions, out Func<string, string, int, int, ZalriLio.Oracle.SchemaCompare.ObjectModel.Interfaces.Enums.PartitionIndexing, ZalriLio.Oracle.SchemaCompare.ObjectModel.Interfaces.Storage.IInMemory, ZalriLio.Oracle.SchemaCompare.ObjectModel.DatabaseObjects.SegmentStorage> createPartition, out Action<ZalriLio.Oracle.SchemaCompare.ObjectModel.DatabaseObjects.SegmentStorage> addPartition)
		{
			ZalriLio.Oracle.SchemaCompare.ObjectModel.DatabaseObjects.PartitionedHeapTableStorage partitionedHeapTableStorage;
			ZalriLio.Oracle.SchemaCompare.ObjectModel.DatabaseObjects.PartitionedStorage tableStorage;
			// Non-reference partitioning builds storage from the automatic-partitioning flag, the
			// filtered partition count and the subpartition count, and evaluates the interval
			// expression against the source file.
			if (partitionType != ZalriLio.Oracle.SchemaCompare.ObjectModel.PartitioningType.Reference)
			{
				partitionedHeapTableStorage = new ZalriLio.Oracle.SchemaCompare.ObjectModel.DatabaseObjects.PartitionedHeapTableStorage(partitionType, subPartitionType, properties.IsAutomaticPartitioning, partitions.Count, properties.SubPartitionCount);
				tableStorage = partitionedHeapTableStorage;
				tableStorage.RangeIntervalExpression = properties.RangeIntervalExpression(m_SourceFile);
			}
			else
			{
				// For reference partitioning the first partition field holds the referencing
				// constraint's name; First throws if there are no partition fields.
				string constraintName = properties.PartitionFields.First<string>();
				partitionedHeapTableStorage = new ZalriLio.Oracle.SchemaCompare.ObjectModel.DatabaseObjects.PartitionedHeapTableStorage(constraintName, 1);
				tableStorage = partitionedHeapTableStorage;
				if (table.ForeignKeyConstraints != null)
				{
					// The constraint is matched by exact, case-sensitive name, and the first match
					// wins.
					IForeignKeyConstraint foreignKeyConstraint = ((IEnumerable<IForeignKeyConstraint>)table.ForeignKeyConstraints).FirstOrDefault((IForeignKeyConstraint fk) => fk.Name.Equals(constraintName));
					if (foreignKeyConstraint != null)
					{
						// Partition columns are the keys of the constraint's Columns entries, in
						// their enumeration order.
						tableStorage.PartitionFields.AddRange(from c in foreignKeyConstraint.Columns
							select c.Key);
					}
					else
					{
						// A foreign key list that lacks the named constraint is reported as not
						// supported, via a DataCompareException wrapping NotSupportedException.
						throw new DataCompareException<NotSupportedException>(SensitiveString.KnownUnsafe("Unable to locate columns for reference constraint {0}", new string[]
						{
							constraintName
						}));
					}
				}
				else
				{
					// A table with no foreign key collection at all is reported the same way.
					throw new DataCompareException<NotSupportedException>(SensitiveString.KnownUnsafe("Unable to locate foreign key for reference constraint {0}", new string[]
					{
						constraintName
					}));
				}
			}

			// Builds a heap partition with every argument passed through and the captured
			// partitioning type.
			createPartition = delegate(string name, string value, int partNumber, int subPartCount, ZalriLio.Oracle.SchemaCompare.ObjectModel.Interfaces.Enums.PartitionIndexing partitionIndexing, ZalriLio.Oracle.SchemaCompare.ObjectModel.Interfaces.Storage.IInMemory im)
			{
				return new ZalriLio.Oracle.SchemaCompare.ObjectModel.DatabaseObjects.HeapTablePartition(name, value, partNumber, subPartCount, partitionType, partitionIndexing, im);
			};
				// The as-cast adds null for a partition not implementing IHeapTablePartition.
				addPartition = delegate (ZalriLio.Oracle.SchemaCompare.ObjectModel.DatabaseObjects.SegmentStorage partition)
				{
					partitionedHeapTableStorage.Partitions.Add(partition as ZalriLio.Oracle.SchemaCompare.ObjectModel.IHeapTablePartition);
				};
			// Template subpartitions are numbered from 0 in template order, so three templates get
			// 0, 1 and 2.
			int subPartNumber = 0;
			foreach (ZalriLio.Oracle.SchemaCompare.Parser.Interfaces.IPartition partition in properties.SubPartitionTemplates)
			{
				string value = partition.Value(m_SourceFile);
				// Each template entry gets its parsed value, indexing and tablespace, with null
				// for the in-memory argument.
				ZalriLio.Oracle.SchemaCompare.ObjectModel.DatabaseObjects.HeapTableSubpartition item = new ZalriLio.Oracle.SchemaCompare.ObjectModel.DatabaseObjects.HeapTableSubpartition(partition.Name, value, subPartNumber++, ZalriLio.Oracle.SchemaCompare.ObjectModel.Interfaces.Enums.PartitionIndexing.Parse(partition.PartitionIndexing), null)
				{
					Tablespace = partition.Tablespace
				};
				partitionedHeapTableStorage.SubpartitionTemplate.Add(item);
			}
			// The object holds the new storage before PopulatePartitions goes on to fill it.
			table.Storage = tableStorage;
			return tableStorage;
		}

		/// <summary>
		/// Same steps as the table path, but reads materialized view properties and assigns storage
		/// on the materialized view.
		/// </summary>
		private ZalriLio.Oracle.SchemaCompare.ObjectModel.DatabaseObjects.PartitionedStorage CreatePartitionedHeapMvStorage(ZalriLio.Oracle.SchemaCompare.ObjectModel.DatabaseObjects.MaterializedView table, ZalriLio.Oracle.SchemaCompare.Parser.Interfaces.IMaterializedViewProperties properties, ZalriLio.Oracle.SchemaCompare.ObjectModel.PartitioningType partitionType, ZalriLio.Oracle.SchemaCompare.ObjectModel.PartitioningType subPartitionType, List<ZalriLio.Oracle.SchemaCompare.Parser.Interfaces.IPartition> partitions, out Func<string, string, int, int, ZalriLio.Oracle.SchemaCompare.ObjectModel.Interfaces.Enums.PartitionIndexing, ZalriLio.Oracle.SchemaCompare.ObjectModel.Interfaces.Storage.IInMemory, ZalriLio.Oracle.SchemaCompare.ObjectModel.DatabaseObjects.SegmentStorage> createPartition, out Action<ZalriLio.Oracle.SchemaCompare.ObjectModel.DatabaseObjects.SegmentStorage> addPartition)
		{
			ZalriLio.Oracle.SchemaCompare.ObjectModel.DatabaseObjects.PartitionedHeapTableStorage partitionedHeapTableStorage;
			ZalriLio.Oracle.SchemaCompare.ObjectModel.DatabaseObjects.PartitionedStorage tableStorage;
			if (partitionType != ZalriLio.Oracle.SchemaCompare.ObjectModel.PartitioningType.Reference)
			{
				bool isAutomaticPartitioning = properties.IsAutomaticPartitioning;
				partitionedHeapTableStorage = new ZalriLio.Oracle.SchemaCompare.ObjectModel.DatabaseObjects.PartitionedHeapTableStorage(partitionType, subPartitionType, isAutomaticPartitioning, partitions.Count, properties.SubPartitionCount);
				tableStorage = partitionedHeapTableStorage;
				tableStorage.RangeIntervalExpression = properties.RangeIntervalExpression(m_SourceFile);
			}
			else
			{
				// Reference partitioning looks up the constraint named by the first partition
				// field among the materialized view's foreign keys. It throws if the constraint or
				// the key list is missing.
				string constraintName = properties.PartitionFields.First<string>();
				partitionedHeapTableStorage = new ZalriLio.Oracle.SchemaCompare.ObjectModel.DatabaseObjects.PartitionedHeapTableStorage(constraintName, 1);
				tableStorage = partitionedHeapTableStorage;
				if (table.ForeignKeyConstraints != null)
				{
					IForeignKeyConstraint foreignKeyConstraint = ((IEnumerable<IForeignKeyConstraint>)table.ForeignKeyConstraints).FirstOrDefault((IForeignKeyConstraint fk) => fk.Name.Equals(constraintName));
					if (foreignKeyConstraint != null)
					{
						tableStorage.PartitionFields.AddRange(from c in foreignKeyConstraint.Columns
						                                      select c.Key);
					}
					else
					{
						throw new DataCompareException<NotSupportedException>(SensitiveString.KnownUnsafe("Unable to locate columns for reference constraint {0}", new string[]
						{
							constraintName
						}));
					}
				}
				else
				{
					throw new DataCompareException<NotSupportedException>(SensitiveString.KnownUnsafe("Unable to locate foreign key for reference constraint {0}", new string[]
					{
						constraintName
					}));
				}
			}

			// The delegates capture this storage and partitionType exactly as in the table path.
			createPartition = delegate (string name, string value, int partNumber, int subPartCount, ZalriLio.Oracle.SchemaCompare.ObjectModel.Interfaces.Enums.PartitionIndexing partitionIndexing, ZalriLio.Oracle.SchemaCompare.ObjectModel.Interfaces.Storage.IInMemory im)
			{
				return new ZalriLio.Oracle.SchemaCompare.ObjectModel.DatabaseObjects.HeapTablePartition(name, value, partNumber, subPartCount, partitionType, partitionIndexing, im);
			};
			addPartition = delegate (ZalriLio.Oracle.SchemaCompare.ObjectModel.DatabaseObjects.SegmentStorage partition)
				{
					partitionedHeapTableStorage.Partitions.Add(partition as ZalriLio.Oracle.SchemaCompare.ObjectModel.IHeapTablePartition);
				};
			// Template subpartitions are numbered from 0, one per template in order.
			int subPartNumber = 0;
			foreach (ZalriLio.Oracle.SchemaCompare.Parser.Interfaces.IPartition partition in properties.SubPartitionTemplates)
			{
				string value = partition.Value(m_SourceFile);
				ZalriLio.Oracle.SchemaCompare.ObjectModel.DatabaseObjects.HeapTableSubpartition item = new ZalriLio.Oracle.SchemaCompare.ObjectModel.DatabaseObjects.HeapTableSubpartition(partition.Name, value, subPartNumber++, ZalriLio.Oracle.SchemaCompare.ObjectModel.Interfaces.Enums.PartitionIndexing.Parse(partition.PartitionIndexing), null)
				{
					Tablespace = partition.Tablespace
				};
				partitionedHeapTableStorage.SubpartitionTemplate.Add(item);
			}
			// The materialized view holds the storage before its partitions are populated.
			table.Storage = tableStorage;
			return tableStorage;
		}
	}
}
