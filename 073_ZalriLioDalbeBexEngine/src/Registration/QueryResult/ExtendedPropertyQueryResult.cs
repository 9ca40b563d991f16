/*
 * Reads extended-property rows into ExtendedPropertyQueryResult objects with its own read loop
 * rather than QueryResult.CreateFrom, which lets a single bad row be caught and skipped. For each
 * row it checks cancellation and reads PropertyValueMaxLength first. It then fills the naming
 * columns for the owning object and the property value in several forms: the raw object, a
 * SqlDecimal, the binary column, and two byte buffers copied from PropertyValueBinary at different
 * offsets. The list is filled eagerly and returned only after the reader has been closed.
 */
using System;
using System.Collections.Generic;
using ZalriLio.DalbeBex.Engine.Queries;

namespace ZalriLio.DalbeBex.Engine.Registration.QueryResult
{
    public class ExtendedPropertyQueryResult
    {
        public string ParentType { get; set; }
        public string ParentOwner { get; set; }
        public string ParentName { get; set; }
        public string ObjectType { get; set; }
        public string ObjectOwner { get; set; }
        public string UserName { get; set; }
        public string FieldName { get; set; }
        public string UdtOwner { get; set; }
        public string UdtName { get; set; }
        public string ObjectName { get; set; }
        public string SqlServer2005ObjectOwner { get; set; }
        public string SqlServer2005ObjectName { get; set; }
        public string EventNotificationName { get; set; }
        public string DdlTriggerName { get; set; }
        public int SmallId { get; set; }
        public string PropertyName { get; set; }
        public int PropertyType { get; set; }
        public string QueueName { get; set; }
        public string QueueSchema { get; set; }
        public string IndexName { get; set; }

        /// <summary>
        /// Holds PropertyValueMaxLength bytes copied from PropertyValueBinary starting at offset 0,
        /// or an empty array when the max length is 0.
        /// </summary>
        public byte[] PropertyValueVarBinary { get; set; }

        /// <summary>
        /// Same length as PropertyValueVarBinary, but the copy is requested from offset 1, so the
        /// first byte of the binary value is not included.
        /// </summary>
        public byte[] PropertyValueTime { get; set; }

        /// <summary>
        /// This property is more efficiently fetched by other columns, but is also available. 
        /// This is a column which can be null
        /// </summary>
        public object PropertyValue { get; set; }

        public byte[] PropertyValueBinary { get; set; }
        public int PropertyValueScale { get; set; }
        public int PropertyValuePrecision { get; set; }
        public int PropertyValueMaxLength { get; set; }
        public string PropertyValueBaseType { get; set; }
        /// <summary>
        /// Holds a default-constructed SqlDecimal when PropertyValue cannot be read as a decimal.
        /// </summary>
        public System.Data.SqlTypes.SqlDecimal PropertyValueAsSqlDecimal { get; set; }

        /// <summary>
        /// Rows that fail a cast are logged and skipped, so the list holds only the rows that
        /// converted. A SqlException is passed on to the caller, and
        /// the reader is always closed.
        /// </summary>
        internal static IEnumerable<ExtendedPropertyQueryResult> CreateFrom(ICancellationStatus status, DatabaseHelperResultSet resultSet)
        {
            var results = new List<ExtendedPropertyQueryResult>();
            try
            {
                while (resultSet.Read())
                {
                    // Cancellation is checked after each Read. It ends the loop with
                    // OperationCanceledException, discards the rows gathered so far, and the
                    // finally block still closes the reader.
                    if (status.Cancel)
                        throw new OperationCanceledException();

                    try
                    {
                        // Read once before the initializer because the property and both
                        // byte-buffer helpers need it; a value of 8, for example, makes each
                        // helper allocate 8 bytes.
                        int maxLength = resultSet.GetSafeValue<int>("PropertyValueMaxLength");

                        // EventNotificiationName, YukonObjectName and YukonObjectOwner are looked
                        // up exactly as spelled. type is optional and becomes 0 when the result
                        // set lacks that column. PropertyName is the only string that is cast
                        // directly, so a NULL there throws InvalidCastException and the row is
                        // skipped.
                        results.Add(new ExtendedPropertyQueryResult
                        {
                            DdlTriggerName = resultSet.GetSafeValue<string>("DdlTriggerName"),
                            EventNotificationName = resultSet.GetSafeValue<string>("EventNotificiationName"),
                            SqlServer2005ObjectName = resultSet.GetSafeValue<string>("YukonObjectName"),
                            SqlServer2005ObjectOwner = resultSet.GetSafeValue<string>("YukonObjectOwner"),
                            PropertyType = resultSet.HasColumn("type") ? System.Convert.ToInt32(resultSet["type"]) : 0,
                            PropertyName = (string)resultSet["PropertyName"],
                            SmallId = resultSet.GetSafeValue<int>("smallid"),
                            ObjectName = resultSet["ObjectName"] as string,
                            UdtName = resultSet["UDTName"] as string,
                            UdtOwner = resultSet["UDTOwner"] as string,
                            FieldName = resultSet["FieldName"] as string,
                            UserName = resultSet["UserName"] as string,
                            ObjectOwner = resultSet["ObjectOwner"] as string,
                            ObjectType = resultSet["ObjectType"] as string,
                            ParentName = resultSet["ParentName"] as string,
                            ParentOwner = resultSet["ParentOwner"] as string,
                            ParentType = resultSet["ParentType"] as string,
                            QueueName = resultSet.GetSafeValue<string>("ENQueueName"),
                            QueueSchema = resultSet.GetSafeValue<string>("ENQueueSchema"),
                            IndexName = resultSet["IndexName"] as string,
                            PropertyValueBaseType = resultSet["PropertyValueBaseType"] as string,
                            PropertyValueMaxLength = maxLength,
                            PropertyValuePrecision = resultSet.GetSafeValue<int>("PropertyValuePrecision"),
                            PropertyValueScale = resultSet.GetSafeValue<int>("PropertyValueScale"),
                            PropertyValueBinary = resultSet["PropertyValueBinary"] as byte[],
                            PropertyValue = resultSet["PropertyValue"],
                            PropertyValueAsSqlDecimal = TryAsSqlDecimal(resultSet),
                            PropertyValueTime = GetPropertyValueTime(resultSet, maxLength),
                            PropertyValueVarBinary = GetPropertyValueVarBinary(resultSet, maxLength),
                        }
                        );
                    }
                    catch(InvalidCastException)
                    {
                        // The object is added only after the whole initializer succeeds, so
                        // nothing from a failing row reaches the list. The log line also reads the
                        // id column, which the mapping itself never uses.
                        EngineLogger.Engine.LogInformation("Corrupt extended property detected: {0}, {1}, {2}, {3}, {4}", resultSet["ObjectOwner"], resultSet["ObjectName"], resultSet["PropertyName"], resultSet["id"], resultSet["smallid"]);
                    }
                }
            }
            catch (System.Data.SqlClient.SqlException) { throw; }
            finally
            {
                resultSet.Close();
            }

            return results;
        }

        /// <summary>
        /// Any exception from GetSqlDecimal yields a default-constructed SqlDecimal, so a value
        /// that cannot be read as a decimal never fails the row.
        /// </summary>
        private static System.Data.SqlTypes.SqlDecimal TryAsSqlDecimal(DatabaseHelperResultSet resultSet)
        {
            try
            {
                return resultSet.GetSqlDecimal("PropertyValue");
            }
            catch (Exception)
            {
                return new System.Data.SqlTypes.SqlDecimal();
            }
        }

        /// <summary>
        /// Allocates exactly maxLength bytes and asks for that many bytes of PropertyValueBinary
        /// starting at offset dataIndex; with maxLength 6 and dataIndex 1, for example, it requests
        /// bytes 1 through 6. With maxLength 0 it returns an empty array without touching the
        /// reader.
        /// </summary>
        private static byte[] GetPropertyValueAsByte(DatabaseHelperResultSet resultSet, int maxLength, int dataIndex)
        {
            if (maxLength == 0)
                return new byte[0];
            byte[] data = new byte[maxLength];
            int ordinal = resultSet.GetOrdinal("PropertyValueBinary");
            resultSet.GetBytes(ordinal, dataIndex, data, 0, maxLength);
            return data;
        }

        /// <summary>
        /// Offset 1 skips the first byte of the binary value.
        /// </summary>
        private static byte[] GetPropertyValueTime(DatabaseHelperResultSet resultSet, int maxLength)
        {
            return GetPropertyValueAsByte(resultSet, maxLength, 1);
        }

        private static byte[] GetPropertyValueVarBinary(DatabaseHelperResultSet resultSet, int maxLength)
        {
            return GetPropertyValueAsByte(resultSet, maxLength, 0);
        }
    }
}
