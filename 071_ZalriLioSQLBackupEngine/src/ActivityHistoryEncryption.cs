/*
 * Encryption kinds recorded for a backup, each pairing a key length with a version.
 */
namespace ZalriLio.SQLBackup.Engine
{
    public enum ActivityHistoryEncryption
    {
        None,
        Encrypt128BitPreVersion5,
        Encrypt256BitVersion3,
        Encrypt256BitVersion4,
        Encrypt128BitVersion5,
        Encrypt256BitVersion5
    }
}
