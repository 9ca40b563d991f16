/*
 * Engine exception subtype that carries only a caller-supplied message.
 */
namespace ZalriLio.SQLBackup.Engine
{
    public class SQLBackupRequireSysAdminException : SQLBackupEngineException
    {
        public SQLBackupRequireSysAdminException(string message)
            : base(message)
        {
        }
    }
}
