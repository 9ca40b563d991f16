namespace ZalriLio.SQLDataCompare.Engine.ResultsStore
{

    #region Enum FieldType

    /// <summary>
    /// This list <b>MUST</b> match the &quot;TYPES&quot; list in the
    /// constantas file for the rows.udf file.  Do NOT reorder.
    /// </summary>
    public enum FieldType : byte
    {
        /// <summary>
        /// The byte values are stored in the rows file and must stay aligned with its type list:
        /// only append new members, never insert or reorder.
        /// </summary>
        Empty,
        Integer8,
        Integer16,
        Integer32,
        Integer64,
        Byte,
        UInteger16,
        UInteger32,
        UInteger64,
        Single,
        Boolean,
        String,
        Double,
        DateTime,
        Binary,
        Decimal,
        Object,
        Clr,
        SortByte,
        Guid,

        // New alpha 2 types 
        Date,
        Time,
        DateTime2,
        DateTimeOffset,
        TimeSpan,

        /// <summary>
        /// SqlVariantNull is kept apart from Empty so that a null sql_variant is a value of its own
        /// type.
        /// </summary>
        SqlVariantNull,

        ComputedColumnMarker,
    }

    #endregion
}
