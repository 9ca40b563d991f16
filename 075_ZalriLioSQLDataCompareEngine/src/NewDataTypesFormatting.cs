using ZalriLio.BackupReader.MTFReader;
using ZalriLio.Shared.SQL.BackupReaderInterfaces;

namespace ZalriLio.SQLDataCompare.Engine
{
    /// <summary>
    /// Turns SQL Server's stored bytes of date, time(n), datetime2(n) and datetimeoffset(n) into
    /// their literal text, through the backup reader's Value, which decodes the same storage.
    /// </summary>
    internal static class NewDataTypesFormatting
    {
        internal static string GetBinaryDateString(byte[] bytes)
        {
            return Stored(bytes, BackupSqlType.sqlDate, 0, 0).DateValue;
        }

        internal static string GetBinaryTimeString(byte[] bytes, byte precision, byte length, byte scale)
        {
            return Stored(bytes, BackupSqlType.sqlTime, precision, scale).TimeValue;
        }

        internal static string GetBinaryDateTime2String(byte[] bytes, byte precision, byte length, byte scale)
        {
            return Stored(bytes, BackupSqlType.sqlDatetime2, precision, scale).DateTime2Value;
        }

        internal static string GetBinaryDateTimeOffsetString(byte[] bytes, byte precision, byte length, byte scale)
        {
            return Stored(bytes, BackupSqlType.sqlDatetimeOffset, precision, scale).DateTimeOffsetValue;
        }

        private static Value Stored(byte[] bytes, BackupSqlType type, byte precision, byte scale)
        {
            return new Value(bytes, type, precision, scale, false, 0, 0, bytes.Length);
        }
    }
}
