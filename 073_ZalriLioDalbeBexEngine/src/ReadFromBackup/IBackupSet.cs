namespace ZalriLio.BackupReaderInterfaces
{
    /// <summary>
    /// One backup set of a backup file, as the engine picks it: by the range of log sequence
    /// numbers it covers.
    /// </summary>
    public interface IBackupSet
    {
        string FirstLsn { get; }

        string LastLsn { get; }
    }
}
