/*
 * Converts a comment record to and from a binary stream, one field at a time. The stream holds no
 * field names or markers, so Deserialize must read the values in exactly the order and types
 * Serialize wrote them. Adding, removing or reordering a field on one side only misreads every
 * value after it.
 */
using ZalriLio.DalbeBex.Engine.Registration.QueryResult;

namespace ZalriLio.DalbeBex.Engine.Registration.ReadFromSql.Incremental.QueryResultSerializers
{
    public class CommentQueryResultSerializer : IQueryResultSerializer<CommentQueryResult>
    {
        public void Serialize(NullableBinaryWriter writer, CommentQueryResult queryResult)
        {
            // Encrypted text goes through the byte-array pair WriteBytes and ReadBytes rather than
            // the plain Write overloads.
            writer.WriteBytes(queryResult.EncryptedText);
            writer.Write(queryResult.Text);
            writer.Write(queryResult.ID);
            writer.Write(queryResult.Number);
            writer.Write(queryResult.IsQuoted);
            writer.Write(queryResult.IsDefault);
            writer.Write(queryResult.Encrypted);
        }

        public CommentQueryResult Deserialize(NullableBinaryReader reader)
        {
            var records = new CommentQueryResult();
            records.EncryptedText = reader.ReadBytes();
            records.Text = reader.ReadString();
            records.ID = reader.ReadInt32();
            // Number is read back as an unsigned 16-bit value, so the Write call for it must emit
            // that same width.
            records.Number = reader.ReadUInt16();
            records.IsQuoted = reader.ReadBoolean();
            records.IsDefault = reader.ReadBoolean();
            records.Encrypted = reader.ReadBoolean();
            return records;
        }

        /// <summary>
        /// Returns a constant 0 for every instance.
        /// </summary>
        public int Version { get { return 0; } }
    }
}
