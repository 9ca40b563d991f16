namespace ZalriLio.BackupReaderInterfaces
{
    /// <summary>
    /// A table by schema and name, as system tables to read from a backup are named.
    /// </summary>
    public interface ITableName
    {
        string Schema { get; }

        string Name { get; }
    }
}
