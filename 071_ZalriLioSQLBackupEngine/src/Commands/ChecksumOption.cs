namespace ZalriLio.SQLBackup.Engine.Commands
{
    /// <summary>
    /// Determines whether a database backup or generated command
    /// will perform a checksum against the data being backed up.
    /// This is sometimes dependent on the Destination type.
    /// </summary>
    public enum ChecksumOption
    {
        /// <summary>
        /// The Backup or Restore command being generated targets the SQLiteDestination. 
        /// For a backup, this will create a CHECKSUM for each backed up page,
        /// for a restore, this will perform a CHECKSUM verification against
        /// each page and throw an error if the CHECKSUM does not match
        /// the expected value. This option ignores the <see cref="BackupOptions.ChecksumOption"/>
        /// </summary>
        Checksum = 0,
        /// <summary>
        /// The Backup or Restore command being generated targets the NativeSQLDestination,
        /// so you can not add a CHECKSUM. This ensures that CHECKSUM is removed.
        /// This option ignores the <see cref="BackupOptions.ChecksumOption"/>
        /// </summary>
        NoChecksum = 1,
        /// <summary>
        /// With this option, the checksum state is taken
        /// from the <see cref="BackupOptions.ChecksumOption"/>.
        /// This will default to CHECKSUM processing.
        /// </summary>
        NotSpecified = 2,
    }
}
