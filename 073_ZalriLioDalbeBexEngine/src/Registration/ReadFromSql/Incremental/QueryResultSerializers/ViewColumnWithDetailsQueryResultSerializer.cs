/*
 * Turns a view-column record into a flat binary sequence and back. Serialize writes the 21 values
 * and Deserialize reads them in the same order and types, since nothing in the stream marks where
 * one value ends. Unlike the field serializer, no value here is guarded by a presence flag.
 */
using ZalriLio.DalbeBex.Engine.Registration.QueryResult;

namespace ZalriLio.DalbeBex.Engine.Registration.ReadFromSql.Incremental.QueryResultSerializers
{
    public class ViewColumnWithDetailsQueryResultSerializer : IQueryResultSerializer<SqlViewColumnWithDetailsResult>
    {
        public void Serialize(NullableBinaryWriter writer, SqlViewColumnWithDetailsResult queryResult)
        {
            // ParentObjectId comes first and is read back with ReadInt32, so its Write overload
            // must produce a 32-bit integer.
            writer.Write(queryResult.ParentObjectId);
            writer.Write(queryResult.ViewOwner);
            writer.Write(queryResult.ViewName);
            writer.Write(queryResult.ColumnName);
            writer.Write(queryResult.ColumnID);
            writer.Write(queryResult.Length);
            writer.Write(queryResult.Identity);
            writer.Write(queryResult.IsComputed);
            writer.Write(queryResult.NotForReplication);
            writer.Write(queryResult.AllowNulls);
            writer.Write(queryResult.IsRowGuidCol);
            writer.Write(queryResult.Precision);
            writer.Write(queryResult.Scale);
            writer.Write(queryResult.TypeName);
            writer.Write(queryResult.Collation);
            writer.Write(queryResult.TypeSchemaName);
            writer.Write(queryResult.BaseTypeName);
            writer.Write(queryResult.TypeOwner);
            writer.Write(queryResult.FullTextIndexed);
            // Written directly with no presence flag, so the reader always consumes an Int32 at
            // this position.
            writer.Write(queryResult.FullTextLanguage);
            writer.Write(queryResult.FullTextTypeColumn);
        }

        public SqlViewColumnWithDetailsResult Deserialize(NullableBinaryReader reader)
        {
            // C# runs object-initializer assignments in the order they are written, so these reads
            // consume the stream in the sequence Serialize wrote it. Reordering these lines
            // changes which value lands in which property.
            var result = new SqlViewColumnWithDetailsResult
                {
                    ParentObjectId = reader.ReadInt32(),
                    ViewOwner = reader.ReadString(),
                    ViewName = reader.ReadString(),
                    ColumnName = reader.ReadString(),
                    ColumnID = reader.ReadInt32(),
                    Length = reader.ReadInt32(),
                    Identity = reader.ReadBoolean(),
                    IsComputed = reader.ReadBoolean(),
                    NotForReplication = reader.ReadBoolean(),
                    AllowNulls = reader.ReadBoolean(),
                    IsRowGuidCol = reader.ReadBoolean(),
                    Precision = reader.ReadInt32(),
                    Scale = reader.ReadInt32(),
                    TypeName = reader.ReadString(),
                    Collation = reader.ReadString(),
                    TypeSchemaName = reader.ReadString(),
                    BaseTypeName = reader.ReadString(),
                    TypeOwner = reader.ReadString(),
                    FullTextIndexed = reader.ReadBoolean(),
                    FullTextLanguage = reader.ReadInt32(),
                    FullTextTypeColumn = reader.ReadString()
                };
            return result;
        }

        /// <summary>
        /// Returns a constant 0 for every instance, tied to the layout above.
        /// </summary>
        public int Version { get { return 0; } }
    }
}
