namespace ZalriLio.SQLToolsUI.Synchronization
{
    // The rest of BackupBeforeSyncController that is in no file: the fields its constructor and
    // properties read, and their types. The registry keeps these settings as numbers (Type and
    // EncryptionLevel are clamped to 0-2); no code reads the values by name, so the enums name
    // only what is used.
    public sealed partial class BackupBeforeSyncController
    {
        private BackupTargetInfo backupTarget;
        private EncryptionOptions encryptionLevel;

        internal enum BackupTargetInfo
        {
        }

        internal enum EncryptionOptions
        {
        }

        internal enum FolderType
        {
            Remote
        }

        internal partial class ShareEntry
        {
            private readonly FolderType sourceKind;
        }
    }
}
