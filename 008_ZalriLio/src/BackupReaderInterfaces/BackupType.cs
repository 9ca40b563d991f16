namespace ZalriLio.BackupReaderInterfaces
{
    /// <summary>
    /// What a backup set holds. The reader, the session and the connection name some kinds
    /// differently; those names are the same values.
    /// </summary>
    public enum BackupType
    {
        Unknown,
        Database,
        DifferentialDatabase,
        Log,
        File,
        FileOrFileGroup,
        Partial,

        Other = Unknown,
        Full = Database,
        Master = Database,
        Differential = DifferentialDatabase,
        Incremental = DifferentialDatabase,
        Filegroup = FileOrFileGroup
    }
}
