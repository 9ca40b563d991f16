/*
 * Writes an IndexQueryResult to a NullableBinaryWriter and reads it back from a
 * NullableBinaryReader as one fixed sequence of values with no field names. Serialize and
 * Deserialize must visit the same fields in the same order with matching types, because the reader
 * only knows where a field starts from how many bytes the fields before it took. The only
 * conditional part is SpatialIndexType, which is preceded by a flag saying whether a value
 * follows. Version reports this layout as 1.
 */
using System;
using ZalriLio.DalbeBex.Engine.Registration.QueryResult;

namespace ZalriLio.DalbeBex.Engine.Registration.ReadFromSql.Incremental.QueryResultSerializers
{
    class IndexQueryResultSerializer : IQueryResultSerializer<IndexQueryResult>
    {
        /// <summary>
        /// The order here is the wire order: inserting, removing or swapping a line without the
        /// same change in Deserialize shifts every later field, so values land in the wrong
        /// properties or the read runs past the end of the record.
        /// </summary>
        public void Serialize(NullableBinaryWriter writer, IndexQueryResult queryResult)
        {
            writer.Write(queryResult.Dataspacetype);
            writer.Write(queryResult.IsView);
            writer.Write(queryResult.ColumnName);
            writer.Write(queryResult.Statistics);
            // SpatialIndexType is nullable, so a boolean is written first and the value only when
            // there is one: a null writes just the flag, while a value such as 1 writes the flag
            // and then the value.
            writer.Write(queryResult.SpatialIndexType.HasValue);
            if(queryResult.SpatialIndexType.HasValue) {
            	writer.Write(queryResult.SpatialIndexType.Value);
            }
            writer.Write(queryResult.TessellationScheme);
            writer.Write(queryResult.Xml);
            writer.Write(queryResult.ParentName);
            writer.Write(queryResult.ParentOwner);
            // Deserialize reads these two with ReadByte, as it does DataCompression, FillFactor
            // and XmlIndexType, so the overload picked here by their property types must write a
            // single byte for the stream to stay aligned.
            writer.Write(queryResult.PartitionOrdinal);
            writer.Write(queryResult.KeyOrdinal);
            writer.Write(queryResult.SchemaName);
            writer.Write(queryResult.Indexid);
            writer.Write(queryResult.IsTable);
            writer.Write(queryResult.IsSystemNamed);
            writer.Write(queryResult.IndexName);
            writer.Write(queryResult.UsingIndexName);
            writer.Write(queryResult.SecondaryXMLType);
            writer.Write(queryResult.FileGroup);
            // The four bounding box values pair with ReadDouble, and the grid levels and
            // CellsPerObject below pair with ReadInt16, so changing any of these property types
            // changes the byte width and must be matched on both sides.
            writer.Write(queryResult.BoundingBoxXmin);
            writer.Write(queryResult.BoundingBoxXmax);
            writer.Write(queryResult.BoundingBoxYmin);
            writer.Write(queryResult.BoundingBoxYmax);
            writer.Write(queryResult.Level1Grid);
            writer.Write(queryResult.Level2Grid);
            writer.Write(queryResult.Level3Grid);
            writer.Write(queryResult.Level4Grid);
            writer.Write(queryResult.CellsPerObject);
            writer.Write(queryResult.Descending);
            writer.Write(queryResult.Included);
            writer.Write(queryResult.IsDisabled);
            writer.Write(queryResult.DataCompression);
            writer.Write(queryResult.DataCompressionPartitionNumber);
            writer.Write(queryResult.FillFactor);
            writer.Write(queryResult.IsPadIndex);
            writer.Write(queryResult.IgnoreDupKey);
            writer.Write(queryResult.NoRecompute);
            writer.Write(queryResult.AllowRowLocks);
            writer.Write(queryResult.AllowPageLocks);
            writer.Write(queryResult.Primary);
            writer.Write(queryResult.Unique);
            writer.Write(queryResult.UniqueConstraint);
            writer.Write(queryResult.FullTextKey);
            writer.Write(queryResult.Clustered);
            writer.Write(queryResult.FilterDefinition);
            writer.Write(queryResult.ObjectID);
            writer.Write(queryResult.ParentObjectId);
            writer.Write(queryResult.Columnstore);
            writer.Write(queryResult.PropertyListID);
            writer.Write(queryResult.Hash);
            writer.Write(queryResult.BucketCount);
            writer.Write(queryResult.Incremental);
            writer.Write(queryResult.XmlIndexType);
            writer.Write(queryResult.PrimaryIndexPathName);
        }
        /// <summary>
        /// Builds a fresh IndexQueryResult and fills it by reading in exactly the order Serialize
        /// writes; it does not look at Version, so it assumes the stream holds this layout.
        /// </summary>
        public IndexQueryResult Deserialize(NullableBinaryReader reader)
        {
            var queryResult = new IndexQueryResult();
            queryResult.Dataspacetype = reader.ReadString();
            queryResult.IsView = reader.ReadBoolean();
            queryResult.ColumnName = reader.ReadString();
            queryResult.Statistics = reader.ReadBoolean();
            // The presence flag decides whether a 32-bit value follows; when it is false, nothing
            // more is read for this field and SpatialIndexType keeps whatever value a new
            // IndexQueryResult starts with.
            var hasSpatialIndexType = reader.ReadBoolean();
            if(hasSpatialIndexType) {
            	queryResult.SpatialIndexType = reader.ReadInt32();
            }
            queryResult.TessellationScheme = reader.ReadString();
            queryResult.Xml = reader.ReadBoolean();
            queryResult.ParentName = reader.ReadString();
            queryResult.ParentOwner = reader.ReadString();
            queryResult.PartitionOrdinal = reader.ReadByte();
            queryResult.KeyOrdinal = reader.ReadByte();
            queryResult.SchemaName = reader.ReadString();
            queryResult.Indexid = reader.ReadInt32();
            queryResult.IsTable = reader.ReadBoolean();
            queryResult.IsSystemNamed = reader.ReadBoolean();
            queryResult.IndexName = reader.ReadString();
            queryResult.UsingIndexName = reader.ReadString();
            queryResult.SecondaryXMLType = reader.ReadString();
            queryResult.FileGroup = reader.ReadString();
            queryResult.BoundingBoxXmin = reader.ReadDouble();
            queryResult.BoundingBoxXmax = reader.ReadDouble();
            queryResult.BoundingBoxYmin = reader.ReadDouble();
            queryResult.BoundingBoxYmax = reader.ReadDouble();
            queryResult.Level1Grid = reader.ReadInt16();
            queryResult.Level2Grid = reader.ReadInt16();
            queryResult.Level3Grid = reader.ReadInt16();
            queryResult.Level4Grid = reader.ReadInt16();
            queryResult.CellsPerObject = reader.ReadInt16();
            queryResult.Descending = reader.ReadBoolean();
            queryResult.Included = reader.ReadBoolean();
            queryResult.IsDisabled = reader.ReadBoolean();
            queryResult.DataCompression = reader.ReadByte();
            queryResult.DataCompressionPartitionNumber = reader.ReadInt32();
            queryResult.FillFactor = reader.ReadByte();
            queryResult.IsPadIndex = reader.ReadBoolean();
            queryResult.IgnoreDupKey = reader.ReadBoolean();
            queryResult.NoRecompute = reader.ReadBoolean();
            queryResult.AllowRowLocks = reader.ReadBoolean();
            queryResult.AllowPageLocks = reader.ReadBoolean();
            queryResult.Primary = reader.ReadBoolean();
            queryResult.Unique = reader.ReadBoolean();
            queryResult.UniqueConstraint = reader.ReadBoolean();
            queryResult.FullTextKey = reader.ReadBoolean();
            queryResult.Clustered = reader.ReadBoolean();
            queryResult.FilterDefinition = reader.ReadString();
            queryResult.ObjectID = reader.ReadInt32();
            queryResult.ParentObjectId = reader.ReadInt32();
            queryResult.Columnstore = reader.ReadBoolean();
            queryResult.PropertyListID = reader.ReadInt32();
            queryResult.Hash = reader.ReadBoolean();
            queryResult.BucketCount = reader.ReadInt32();
            queryResult.Incremental = reader.ReadBoolean();
            queryResult.XmlIndexType = reader.ReadByte();
            // PrimaryIndexPathName is the last field Serialize writes, so after this read the
            // reader sits at the first byte past this record.
            queryResult.PrimaryIndexPathName = reader.ReadString();
            return queryResult;
        }

        /// <summary>
        /// A fixed 1 for this layout; nothing in this class reads it back.
        /// </summary>
        public int Version
        {
            get { return 1; }
        }
    }
}
