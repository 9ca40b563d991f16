/*
 * Applies parsed DATA_COMPRESSION options to tables and indexes by recording one compression
 * setting per partition number in the object's DataCompressionPartitionsInternal collection, which
 * is created the first time an option needs it. The table and index entry points both pass through
 * one shared routine that applies the options in order, so a later option overwrites an earlier
 * one for the same partition. A separate method builds the collection directly from a partition
 * scheme.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ZalriLio.DalbeBex.ASTParser.Syntax.General;
using ZalriLio.DalbeBex.ASTParser.Syntax.Statements.CreateOrAlter;
using ZalriLio.DalbeBex.Engine.Model;

namespace ZalriLio.DalbeBex.Engine.ReadFromFolder
{
    internal static class DataCompressionUtils
    {
        internal static void SetIndexDataCompression(RelationalIndex relationalIndex, IEnumerable<DataCompressionOption> dataCompressionOptions)
        {
            SetObjectDataCompression(relationalIndex, dataCompressionOptions);
        }

        internal static void SetTableDataCompression(Table table, IEnumerable<DataCompressionOption> dataCompressionOptions)
        {
            SetObjectDataCompression(table, dataCompressionOptions);
        }

        /// <summary>
        /// Options that list partitions touch only those partitions. An option that lists none and
        /// is not None spreads over partitions 1 up to the highest key already stored, or only
        /// partition 1 when the collection is empty. An option with no partitions and None changes
        /// nothing and does not create the collection.
        /// </summary>
        private static void SetObjectDataCompression(ICompressionPartition objectWithCompression, IEnumerable<DataCompressionOption> dataCompressionOptions)
        {
            foreach (var option in dataCompressionOptions)
            {
                var dataCompressionValue = option.CompressionType;
                // On this path a None value is stored like any other, so a partition can be
                // explicitly marked uncompressed.
                if (option.PartitionNumbers.Any())
                {
                    if (objectWithCompression.DataCompressionPartitionsInternal == null)
                    {
                        objectWithCompression.DataCompressionPartitionsInternal = new DataCompressionPartitions(objectWithCompression);
                    }

                    foreach (var partitionNumber in option.PartitionNumbers)
                    {
                        objectWithCompression.DataCompressionPartitionsInternal.AddOrUpdatePartition(partitionNumber, DataCompressionFromValue(dataCompressionValue));
                    }
                }
                else if (dataCompressionValue != DataCompressionValue.None)
                {
                    if (objectWithCompression.DataCompressionPartitionsInternal == null)
                    {
                        objectWithCompression.DataCompressionPartitionsInternal = new DataCompressionPartitions(objectWithCompression);
                    }

                    // Example: with stored keys 1 and 3, a PAGE option without partitions sets
                    // partitions 1, 2 and 3 to Page, filling the gap at 2. Partitions above the
                    // highest stored key are not added.
                    var highestKnownPartitionNumber = objectWithCompression.DataCompressionPartitionsInternal.Count > 0
                        ? objectWithCompression.DataCompressionPartitionsInternal.Keys.Max()
                        : 1;

                    for (var partitionNumber = 1; partitionNumber <= highestKnownPartitionNumber; partitionNumber++)
                    {
                        objectWithCompression.DataCompressionPartitionsInternal.AddOrUpdatePartition(partitionNumber, DataCompressionFromValue(dataCompressionValue));
                    }
                }
            }
        }

        /// <summary>
        /// Maps the parser's enum to the model's enum one to one; an unrecognised value throws
        /// ArgumentOutOfRangeException.
        /// </summary>
        private static DataCompression DataCompressionFromValue(DataCompressionValue compressionType)
        {
            switch (compressionType)
            {
                case DataCompressionValue.None:
                    return DataCompression.None;
                case DataCompressionValue.Row:
                    return DataCompression.Row;
                case DataCompressionValue.Page:
                    return DataCompression.Page;
                case DataCompressionValue.Columnstore:
                    return DataCompression.Columnstore;
                case DataCompressionValue.ColumnstoreArchive:
                    return DataCompression.ColumnstoreArchive;
                default:
                    throw new ArgumentOutOfRangeException("compressionType");
            }
        }

        /// <summary>
        /// Any existing partition collection on the object is replaced, not merged. Example: a
        /// partition function with 3 boundary values gives partitions 1 to 4, each set to
        /// compressionType. Add is used because the collection is always fresh here.
        /// </summary>
        public static void CreateDataCompressionPartitionsForPartitionScheme(ICompressionPartition obj, PartitionScheme scheme, DataCompression compressionType)
        {
            // if a partition scheme is used, there will be one more partition than are listed in the partition function
            var partitionCount = scheme.Function.Values.Length + 1;

            obj.DataCompressionPartitionsInternal = new DataCompressionPartitions(obj);
            for (var partitionNumber = 1; partitionNumber <= partitionCount; partitionNumber++)
            {
                obj.DataCompressionPartitionsInternal.Add(partitionNumber, compressionType);
            }
        }
    }
}
