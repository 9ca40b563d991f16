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
        AES256
    }
}
