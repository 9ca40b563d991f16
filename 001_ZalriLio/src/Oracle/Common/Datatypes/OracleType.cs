namespace ZalriLio.Oracle.Common.Datatypes
{
    /// <summary>
    /// Oracle data types.
    /// </summary>
    public enum OracleType : byte
    {
        /// <summary>
        /// Stored as a byte; Other is zero and Undefined is one, so appending new members keeps
        /// existing values.
        /// </summary>
        Other = 0,

        Undefined,

        Varchar2,
        NVarchar2,
        Char,
        NChar,

        Number,
        Float,
        BinaryFloat,
        BinaryDouble,

        Date,
        Timestamp,
        TimestampTZ,
        TimestampLTZ,

        IntervalYear,
        IntervalDay,

        Raw,
        Long,
        LongRaw,

        RowID,
        URowID,

        Clob,
        NClob,
        Blob,
        BFile,

        MlsLabel,

        XmlType
    }
}
