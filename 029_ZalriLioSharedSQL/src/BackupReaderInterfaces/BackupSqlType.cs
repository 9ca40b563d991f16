namespace ZalriLio.Shared.SQL.BackupReaderInterfaces
{
    #region Enumerations

    /// <summary>
    /// Column type codes read from a backup. Values not listed here map to unknown only when zero,
    /// so any other code casts to an unnamed value.
    /// </summary>
    public enum BackupSqlType
    {
        unknown = 0,

        sqlImage = 34,
        sqlText = 35,
        sqlUniqueidentifier = 36,
        sqlDate = 40,
        sqlTime = 41,
        sqlDatetime2 = 42,
        sqlDatetimeOffset = 43,
        sqlTinyint = 48,
        sqlSmallint = 52,
        sqlInt = 56,
        sqlSmalldatetime = 58,
        sqlReal = 59,
        sqlMoney = 60,
        sqlDatetime = 61,
        sqlFloat = 62,
        sqlSql_variant = 98,
        sqlNtext = 99,
        sqlBit = 104,
        sqlDecimal = 106,
        sqlNumeric = 108,
        sqlSmallmoney = 122,
        sqlBigint = 127,
        sqlVarbinary = 165,
        sqlVarchar = 167,
        sqlBinary = 173,
        sqlChar = 175,
        sqlTimestamp = 189,
        sqlNvarchar = 231,
        sqlNchar = 239,
        sqlInbuiltCLRType = 240,
        sqlXml = 241
    } ;

    #endregion
}
