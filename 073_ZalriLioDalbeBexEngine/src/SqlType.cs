namespace ZalriLio.DalbeBex.Engine
{
    using System;

    /// <summary>
    /// Backed by a signed byte so non-table kinds can use negative values; values are explicit and
    /// unordered, so numbers stored elsewhere must not change.
    /// </summary>
    public enum SqlType : sbyte
    {
        Empty = 0,
        Binary = 1,
        Other = -1,
        Byte = 0x10,
        Char = 3,
        Date = 0x1b,
        DateTime = 7,
        DateTime2 = 30,
        DateTimeOffset = 0x1d,
        Decimal = 9,
        Float = 11,
        Guid = 0x15,
        Image = 0x16,
        Integer16 = 15,
        Integer32 = 14,
        Integer64 = 13,
        Money = 0x11,
        NChar = 5,
        NText = 0x17,
        Numeric = 10,
        NVarchar = 6,
        Real = 12,
        SmallDatetime = 8,
        SmallMoney = 0x12,
        Table = -3,
        Text = 0x18,
        Boolean = 0x13,
        ClrType = -2,
        Timestamp = 20,
        Time = 0x1c,
        Varbinary = 2,
        Varchar = 4,
        Variant = 0x19,
        Xml = 0x1a,
        /// <summary>
        /// sysname, the system alias of nvarchar(128); compared by its name.
        /// </summary>
        SysName = -4,

        // The names the data generator's engine and generators use (another version's enum).
        Int = Integer32,
        SmallInt = Integer16,
        BigInt = Integer64,
        TinyInt = Byte,
        Bit = Boolean,
        VarChar = Varchar,
        NVarChar = NVarchar,
        VarBinary = Varbinary,
        SmallDateTime = SmallDatetime,
        smalldatetime = SmallDatetime,
        XML = Xml,
        UniqueIdentifier = Guid,
        SqlVariant = Variant,
        RowVersion = Timestamp,
        Udt = ClrType,
        UDT = ClrType,
        Unknown = Other,
        /// <summary>
        /// Kinds of their own in the data generator (varbinary(max) data, FILESTREAM columns); no
        /// reader of this engine sets them.
        /// </summary>
        Blob = 31,
        FileStream = 32
    }
}
