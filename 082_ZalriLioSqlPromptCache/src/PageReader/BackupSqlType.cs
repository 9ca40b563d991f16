namespace ZalriLio.SqlPrompt.Cache.PageReader
{
  /// <summary>
  /// Type codes read from backup pages. The values must match the stored codes, so do not renumber
  /// them. Any code not listed here has no named member; unknown is 0.
  /// </summary>
  public enum BackupSqlType
  {
    unknown = 0,
    sqlChar = 175, // 0x000000AF
    sqlImage = 34, // 0x00000022
    sqlText = 35, // 0x00000023
    sqlUniqueidentifier = 36, // 0x00000024
    sqlDate = 40, // 0x00000028
    sqlTime = 41, // 0x00000029
    sqlDatetime2 = 42, // 0x0000002A
    sqlDatetimeOffset = 43, // 0x0000002B
    sqlTinyint = 48, // 0x00000030
    sqlSmallint = 52, // 0x00000034
    sqlInt = 56, // 0x00000038
    sqlSmalldatetime = 58, // 0x0000003A
    sqlReal = 59, // 0x0000003B
    sqlMoney = 60, // 0x0000003C
    sqlDatetime = 61, // 0x0000003D
    sqlFloat = 62, // 0x0000003E
    sqlSql_variant = 98, // 0x00000062
    sqlNtext = 99, // 0x00000063
    sqlBit = 104, // 0x00000068
    sqlDecimal = 106, // 0x0000006A
    sqlNumeric = 108, // 0x0000006C
    sqlSmallmoney = 122, // 0x0000007A
    sqlBigint = 127, // 0x0000007F
    sqlVarbinary = 165, // 0x000000A5
    sqlVarchar = 167, // 0x000000A7
    sqlBinary = 173, // 0x000000AD
    sqlTimestamp = 189, // 0x000000BD
    sqlNvarchar = 231, // 0x000000E7
    sqlNchar = 239, // 0x000000EF
    sqlInbuiltCLRType = 240, // 0x000000F0
    sqlXml = 241, // 0x000000F1
  }
}
