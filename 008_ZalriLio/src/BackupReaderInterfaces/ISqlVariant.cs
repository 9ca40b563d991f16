namespace ZalriLio.BackupReaderInterfaces
{
    /// <summary>
    /// A sql_variant value read from a backup: the value and the name of its base type.
    /// </summary>
    public interface ISqlVariant
    {
        string BaseTypeName { get; }

        object Object { get; }
    }
}
