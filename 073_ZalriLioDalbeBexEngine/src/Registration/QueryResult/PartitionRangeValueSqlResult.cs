/*
 * Maps each partition boundary row into a PartitionRangeValueSqlResult that reads the same
 * boundary several ways: as raw bytes from binaryvalue, as a SqlDecimal from the second column,
 * and as an untyped value. Three private helpers wrap these reads. A DBNull byte field becomes
 * null, an OverflowException on the value becomes null, and any exception on the decimal becomes
 * SqlDecimal.Null.
 */
using System.Collections.Generic;
using System.Data.SqlTypes;

namespace ZalriLio.DalbeBex.Engine.Registration.QueryResult
{
    public class PartitionRangeValueSqlResult
    {
        public byte[] Field0 { get; set; }
        public byte[] Field1 { get; set; }
        public string Functionname { get; set; }
        public object Value { get; set; }
        public int BoundaryID { get; set; }
        public SqlDecimal FieldAsSqlDecimal { get; set; }

        internal static IEnumerable<PartitionRangeValueSqlResult> CreateFrom(ICancellationStatus status, DatabaseHelperResultSet resultSet)
        {
            // Field0 and Field1 both come from binaryvalue, passing 0 and 1 as the starting offset
            // within that field.
            return QueryResult.CreateFrom(status, resultSet,
                r => new PartitionRangeValueSqlResult
                        {
                            Field0 = GetSafeBytes(r, "binaryvalue", 0),
                            Field1 = GetSafeBytes(r, "binaryvalue", 1),
                            FieldAsSqlDecimal = GetSqlDecimalSafe(r),
                            Functionname = r.GetSafeValue<string>("functionname"),
                            Value = TryGetSafeValue(r),
                            BoundaryID = r.GetSafeValue<int>("boundary_id"),
                        });
        }

        /// <summary>
        /// Only OverflowException is caught; any other failure reading value propagates out of the
        /// row mapper.
        /// </summary>
        private static object TryGetSafeValue(DatabaseHelperResultSet resultSet)
        {
            try
            {
                return resultSet.GetSafeValue<object>("value");
            }
            catch (System.OverflowException) // it crashes on dates from the far future
            {
                return null;
            }
        }

        /// <summary>
        /// Reads by ordinal 1, the second column, rather than by name, so the query's column order
        /// decides what this sees.
        /// </summary>
        private static SqlDecimal GetSqlDecimalSafe(DatabaseHelperResultSet resultSet)
        {
            try
            {
                return resultSet.GetSqlDecimal(1);
            }
            catch (System.Exception) // some boundary values are stored not as decimal but as string (see databases with date function)
            {
                return SqlDecimal.Null;
            }
        }

        /// <summary>
        /// A DBNull field returns null before GetBytes is called. Otherwise the first GetBytes call
        /// passes a null buffer to learn the length, and the second fills a buffer of that size.
        /// bufferIndex goes in the field-offset position, while the buffer offset stays 0.
        /// </summary>
        private static byte[] GetSafeBytes(DatabaseHelperResultSet resultSet, string fieldName, int bufferIndex)
        {
            var ordinal = resultSet.GetOrdinal(fieldName);
            if (resultSet[ordinal] is System.DBNull)
            {
                return null;
            }
            var length = resultSet.GetBytes(ordinal, bufferIndex, null, 0, int.MaxValue);
            var buffer = new byte[length];
            resultSet.GetBytes(ordinal, bufferIndex, buffer, 0, (int)length);
            return buffer;
        }
    }
}
