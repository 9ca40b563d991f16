using System.Data.SqlTypes;
using System.IO;
using System.Text;

namespace ZalriLio.DalbeBex.Engine
{
    /// <summary>
    /// Reads what <see cref="NullableBinaryWriter"/> writes to a snapshot: strings, byte arrays and
    /// SQL decimals that may be null. A reader made with a case sensitivity uses it in place of the
    /// case sensitivity stored in the file.
    /// </summary>
    public class NullableBinaryReader : BinaryReader
    {
        private readonly bool? m_CaseSensitive;

        public NullableBinaryReader(Stream input)
            : base(input, Encoding.UTF8)
        {
        }

        public NullableBinaryReader(Stream input, bool caseSensitive)
            : base(input, Encoding.UTF8)
        {
            m_CaseSensitive = caseSensitive;
        }

        /// <summary>
        /// The snapshot format version being read, set once the file header has been read.
        /// </summary>
        public float Version { get; set; }

        public override string ReadString()
        {
            return ReadBoolean() ? base.ReadString() : null;
        }

        public byte[] ReadBytes()
        {
            if (!ReadBoolean())
                return null;
            int length = ReadInt32();
            return ReadBytes(length);
        }

        public SqlDecimal ReadSqlDecimal()
        {
            if (!ReadBoolean())
                return SqlDecimal.Null;
            byte precision = ReadByte();
            byte scale = ReadByte();
            bool positive = ReadBoolean();
            int[] data = new int[4];
            for (int i = 0; i < data.Length; i++)
                data[i] = ReadInt32();
            return new SqlDecimal(precision, scale, positive, data);
        }

        /// <summary>
        /// Reads a stored case sensitivity flag; the reader's own case sensitivity wins when given.
        /// </summary>
        public bool ReadCaseSensitivityBoolean()
        {
            bool stored = ReadBoolean();
            return m_CaseSensitive ?? stored;
        }
    }
}
