using System.Data.SqlTypes;
using System.IO;
using System.Text;

namespace ZalriLio.DalbeBex.Engine
{
    /// <summary>
    /// Writes a snapshot: as a BinaryWriter, but a string, byte array or SQL decimal is preceded by
    /// a flag saying whether it is there, so null values survive the round trip.
    /// </summary>
    public class NullableBinaryWriter : BinaryWriter
    {
        public NullableBinaryWriter(Stream output)
            : base(output, Encoding.UTF8)
        {
        }

        public override void Write(string value)
        {
            Write(value != null);
            if (value != null)
                base.Write(value);
        }

        public void WriteBytes(byte[] value)
        {
            Write(value != null);
            if (value == null)
                return;
            Write(value.Length);
            Write(value);
        }

        public void WriteSqlDecimal(SqlDecimal value)
        {
            Write(!value.IsNull);
            if (value.IsNull)
                return;
            Write(value.Precision);
            Write(value.Scale);
            Write(value.IsPositive);
            foreach (int part in value.Data)
                Write(part);
        }
    }
}
