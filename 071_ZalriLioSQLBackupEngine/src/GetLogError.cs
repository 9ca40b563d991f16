/*
 * Reasons that fetching a log can fail, with Unknown as the default.
 */
namespace ZalriLio.SQLBackup.Engine
{
    public enum GetLogError
    {
        Unknown,
        ServerComponentsNotInstalled,
        ServerComponentsNeedUpgrade,
        FileNotFound,
        ErrorReadingFile,
        NotInLogDirectory
    }
}
