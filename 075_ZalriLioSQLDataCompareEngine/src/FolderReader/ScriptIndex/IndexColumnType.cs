namespace ZalriLio.SQLDataCompare.Engine.FolderReader.ScriptIndex
{
    /// <summary>
    /// The kind of a value in a script index row, in the low three bits of its header; a double
    /// also carries DoubleZero, above them, as no size follows a double.
    /// </summary>
    internal enum IndexColumnType : ushort
    {
        Null = 0,
        SqlDecimal = 1,
        SqlDouble = 2,
        String = 3,
        ByteArray = 4,
        DoubleZero = 8
    }
}
