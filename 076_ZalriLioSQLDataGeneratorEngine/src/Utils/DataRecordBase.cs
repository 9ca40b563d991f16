/*
 * Abstract IDataRecord in which subclasses supply only GetValue, FieldCount and GetName, and every
 * other member is derived from those three. The typed getters cast the boxed result of GetValue
 * directly, so they throw InvalidCastException unless the stored object is exactly that type; for
 * example, a boxed int read through GetInt64 fails. A field's type and type name come from the
 * runtime type of its current value. Name lookup is a linear scan. GetString falls back to the
 * engine's SQL string conversion for values that are not already text.
 */
using System;
using System.Data;
using System.Data.SqlTypes;
using ZalriLio.SQLDataGenerator.Engine.DataGeneration.DataConversion;
using ZalriLio.SQLDataGenerator.Engine.Text;

namespace ZalriLio.SQLDataGenerator.Engine.Utils
{
    internal abstract class DataRecordBase : IDataRecord
    {
        #region Required by implementors

        /// <summary>
        /// Retrieves information about specified field, if no value available the method throws an exception
        /// </summary>
        /// <param name="i">Field physical offset</param>
        public abstract Object GetValue(int i);

        public abstract int FieldCount { get; }

        /// <summary>
        /// Retrieves the name of the specific field
        /// </summary>
        public abstract string GetName(int i);

        #endregion

        #region Optional overrides (x3)

        #region Highly Recommended

        public virtual string GetDataTypeName(int i)
        {
            // Reports the CLR name of the value's runtime type, such as System.Int32 for a boxed
            // int, not a SQL type name.
            return GetFieldType(i).FullName;
        }

        public virtual Type GetFieldType(int i)
        {
            // Taken from the current value, so a DBNull value reports System.DBNull and a null
            // value throws NullReferenceException.
            return GetValue(i).GetType();
        }

        public virtual int GetOrdinal(string name)
        {
            // Case-sensitive, ordinal comparison; when several fields share a name, the lowest
            // index wins, which gives the indexer by name its first-match behaviour.
            for (var i = 0; i < FieldCount; ++i) if (GetName(i) == name) return i;
            // An unknown name throws IndexOutOfRangeException, the exception IDataRecord callers
            // expect for a bad field name.
            throw new IndexOutOfRangeException(string.Format(ExceptionErrorMessages.InvalidFieldReference, name));
        }

        public virtual int GetValues(object[] values)
        {
            // Copies min(values.Length, FieldCount) values; for example, a buffer of 3 with 5
            // fields fills indices 0 to 2 and returns 3, while the extra slots of a larger buffer
            // are left untouched.
            var length = values.Length < FieldCount ? values.Length : FieldCount;
            for (var i = 0; i < length; ++i) values[i] = GetValue(i);
            return length;
        }
        #endregion

        #region Less impacting

        public virtual bool GetBoolean(int i)
        {
            return (bool) GetValue(i);
        }

        public virtual byte GetByte(int i)
        {
            return (byte) GetValue(i);
        }

        public virtual long GetBytes(int i, long fieldOffset, byte[] buffer, int bufferoffset, int length)
        {
            var array = (byte[]) GetValue(i);
            // Clamps to the bytes left after the offset: with a 10-byte value, fieldOffset 4 and
            // length 8, maxLength is 6, so 6 bytes are copied and 6 is returned; an offset past
            // the end makes the length negative and Array.Copy throws.
            var maxLength = array.Length - fieldOffset;
            var actualLength = length < maxLength ? length : maxLength;
            Array.Copy(array, fieldOffset, buffer, bufferoffset, actualLength);
            return actualLength;
        }

        public virtual char GetChar(int i)
        {
            return (char) GetValue(i);
        }

        public virtual long GetChars(int i, long fieldOffset, char[] buffer, int bufferoffset, int length)
        {
            // The offset is cast to int for string indexing, so larger offsets are rejected up
            // front.
            if (fieldOffset > int.MaxValue) throw new NotSupportedException(ExceptionErrorMessages.GetCharsUnsupportedFieldOffset);
            var array = GetString(i);
            // Same clamp as GetBytes, but over the characters of GetString(i): "abcdef" with
            // offset 2 and length 10 gives maxLength 4 and copies "cdef".
            var maxLength = array.Length - (int) fieldOffset;
            var actualLength = length < maxLength ? length : maxLength;
            Array.Copy(array.ToCharArray((int) fieldOffset, actualLength), 0, buffer, bufferoffset, actualLength);
            return actualLength;
        }

        public virtual Guid GetGuid(int i)
        {
            return (Guid) GetValue(i);
        }

        public virtual short GetInt16(int i)
        {
            return (short) GetValue(i);
        }

        public virtual int GetInt32(int i)
        {
            return (int) GetValue(i);
        }

        public virtual long GetInt64(int i)
        {
            return (long) GetValue(i);
        }

        public virtual float GetFloat(int i)
        {
            return (float) GetValue(i);
        }

        public virtual double GetDouble(int i)
        {
            return (double) GetValue(i);
        }

        public virtual string GetString(int i)
        {
            var value = GetValue(i);
            if (value is string) return (string) value;
            // SqlString values are unwrapped directly; reading Value on SqlString.Null throws
            // SqlNullValueException.
            if (value is SqlString) return ((SqlString) value).Value;
            object sqlString;
            try
            {
                bool wasConversionLossy;
                // Any other value is converted through the conversion engine, and the lossiness
                // flag is discarded.
                sqlString = DataConversionEngine.ConvertToSqlString(value, false, out wasConversionLossy);
            }
            catch
            {
                // If the conversion throws, the original value is kept, so the ToString call below
                // is used instead.
                sqlString = value;
            }

            if (sqlString is SqlString) return ((SqlString) sqlString).Value;
            return sqlString.ToString();
        }

        public virtual decimal GetDecimal(int i)
        {
            return (decimal) GetValue(i);
        }

        public virtual DateTime GetDateTime(int i)
        {
            return (DateTime) GetValue(i);
        }

        public virtual IDataReader GetData(int i)
        {
            // Nested readers are not supported by default; this always returns null.
            return null;
        }

        public virtual bool IsDBNull(int i)
        {
            // Only DBNull counts as null here; a SqlTypes null such as SqlString.Null or a null
            // reference returns false.
            return GetValue(i) is DBNull;
        }

        #endregion

        #region Convinience

        /// <summary>
        /// Retrieves value at specified field offset
        /// </summary>
        /// <param name="i">Field physical offset</param>
        public virtual object this[int i] => GetValue(i);

        /// <summary>
        /// Gets data from first available field with the matching name.
        /// </summary>
        public virtual object this[string name] => GetValue(GetOrdinal(name));

        #endregion

        #endregion
    }
}
