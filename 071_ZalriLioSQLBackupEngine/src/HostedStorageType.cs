namespace ZalriLio.SQLBackup.Engine
{
    /// <summary>
    /// Cloud storage kinds; None is -1 so that it stays apart from the real kinds, which start at
    /// 0.
    /// </summary>
    public enum HostedStorageType
    {
        AmazonS3 = 0,
        Azure = 1,
        GenericS3 = 2,
        GenericAzure = 3,
        /// <summary>
        /// Where a session has no hosted storage
        /// </summary>
        None = -1
    }
}
