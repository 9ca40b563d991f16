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

        XmlType,

        // Appended after XmlType so the values above keep their numbers. Opaque is the type of
        // hidden storage columns; the rest are driver value and bind types that no column reads as.
        Opaque,
        VarChar,
        NVarChar,
        Double,
        Decimal,
        Int32,
        UInt32,
        Int16,
        UInt16,
        Byte,
        SByte,
        BlobOut,
        CharOut,
        ClobOut
    }
}
