/*
 * Engine exception for command parse failures that carries only a message.
 */
namespace ZalriLio.SQLBackup.Engine
{
    public class SQLBackupCommandParseException : SQLBackupEngineException
    {
        public SQLBackupCommandParseException(string message) : base(message)
        {
        }
    }
}
