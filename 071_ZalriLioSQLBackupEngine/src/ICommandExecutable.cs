/*
 * Runs SQL command text that returns no rows and gives back an Int32 result.
 */
using System;

namespace ZalriLio.SQLBackup.Engine
{
    internal interface ICommandExecutable
    {
        Int32 CreateAndExecuteNonQueryCommand(String commandText);
    }
}
