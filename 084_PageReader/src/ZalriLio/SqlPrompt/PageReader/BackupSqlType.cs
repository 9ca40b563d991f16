/*
 * Names SQL column data types by numeric codes that match SQL Server's system type ids, as listed
 * in sys.types. A raw type byte can be cast to it directly.
 */
namespace ZalriLio.SqlPrompt.PageReader {
    public enum BackupSqlType {
        /// <summary>
        /// Zero is the enum's default value, so an unset field reads as unknown.
        /// </summary>
        unknown = 0,
        sqlImage = 0x22, // 34
        sqlText = 0x23, // 35
        sqlUniqueidentifier = 0x24, // 36
        sqlDate = 40,
        sqlTime = 0x29, // 41
        sqlDatetime2 = 0x2a, // 42
        sqlDatetimeOffset = 0x2b, // 43
        sqlTinyint = 0x30, // 48
        sqlSmallint = 0x34, // 52
        sqlInt = 0x38, // 56
        sqlSmalldatetime = 0x3a, // 58
        sqlReal = 0x3b, // 59
        sqlMoney = 60,
        sqlDatetime = 0x3d, // 61
        sqlFloat = 0x3e, // 62
        sqlSql_variant = 0x62, // 98
        sqlNtext = 0x63, // 99
        sqlBit = 0x68, // 104
        sqlDecimal = 0x6a, // 106
        sqlNumeric = 0x6c, // 108
        sqlSmallmoney = 0x7a, // 122
        sqlBigint = 0x7f, // 127
        sqlVarbinary = 0xa5, // 165
        sqlVarchar = 0xa7, // 167
        sqlBinary = 0xad, // 173
        sqlChar = 0xaf, // 175
        sqlTimestamp = 0xbd, // 189
        sqlNvarchar = 0xe7, // 231
        sqlNchar = 0xef, // 239
        /// <summary>
        /// SQL Server gives 240 to all its built-in CLR types, such as hierarchyid, geometry and
        /// geography, so this code alone does not tell them apart.
        /// </summary>
        sqlInbuiltCLRType = 240,
        sqlXml = 0xf1 // 241
    }
}
