namespace ZalriLio.DalbeBex.Engine.Deployment
{
    /// <summary>
    /// Full is zero and is the default.
    /// </summary>
    public enum TypeOfBackup
    {
        Full,
        Differential
    }

    public enum SqbEncryptionLevel
    {
        None,
        AES128,
        AES256,

        // the names the backup pages (037) give these levels
        NoEncryption = None,
        BackupsEncrypted128BitAes = AES128
    }
}
