/*
 * Engine exception for an invalid state that carries only a caller-supplied message.
 */
namespace ZalriLio.SQLBackup.Engine
{
    public class SQLBackupInvalidStateException : SQLBackupEngineException
    {
        public SQLBackupInvalidStateException(string message)
            : base(message)
        {
        }
    }
}
