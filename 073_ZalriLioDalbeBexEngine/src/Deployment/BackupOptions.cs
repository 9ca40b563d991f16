using ZalriLio.DalbeBex.Engine.Deployment;

namespace ZalriLio.DalbeBex.Engine
{
    /// <summary>
    /// The backup to take before a deployment; BackupCommandGenerator reads it to write the backup
    /// command, and the work stages carry it from Work to the SQL generation queues.
    /// </summary>
    public class BackupOptions
    {
        public bool BackupEnabled { get; set; }
        public BackupProvider ProviderOfBackup { get; set; }
        public TypeOfBackup TypeOfBackup { get; set; }
        public string DatabaseName { get; set; }
        public string Folder { get; set; }
        public string Filename { get; set; }
        public bool NameFileAutomatically { get; set; }
        public bool OverwriteIfExists { get; set; }
        public int CompressionLevel { get; set; }
        public SqbEncryptionLevel EncryptionLevel { get; set; }
        public string Password { get; set; }
        public int ThreadCount { get; set; }
        public int CachedSqbVersion { get; set; }
    }
}
