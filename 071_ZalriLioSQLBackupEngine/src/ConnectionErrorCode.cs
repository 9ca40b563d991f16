namespace ZalriLio.SQLBackup.Engine
{
    /// <summary>
    /// Connection failure categories; exception text is not parsed, so a failure that cannot be
    /// classified is reported as Unknown.
    /// </summary>
    public enum ConnectionErrorCode
    {
        /// <summary>
        /// Due to sensitive information, exception messages will not be parsed to get connection 
        /// error codes.
        /// </summary>
        Unknown,
        None,
        UnableToFindServer,
        LoginFailed,
        CannotStartService
    }
}
