/*
 * Builds a job step from a reader row and upgrades it to a backup or restore step when its script
 * holds one recognised non-native command.
 */
using System.Collections.Generic;
using System.Data;

namespace ZalriLio.SQLBackup.Engine.Jobs
{
    internal class JobStepFactory
    {
        internal static JobStep CreateJobStep(Server server, Job job, IDataReader dataReader)
        {
            JobStep res = new JobStep(server, job, dataReader);
            IList<CommandLocation.LocatedCommand> locatedCommands = CommandLocation.CommandLocator.LocateCommands(res.Script, server.EngineVersion);

            // Anything else, such as several commands, a native command or another command type,
            // stays a plain JobStep. The specialised step copies the plain step's fields.
            if (1 == locatedCommands.Count && false == locatedCommands[0].IsNative && null != locatedCommands[0].Command)
            {
                Commands.Command foundCommand = locatedCommands[0].Command;
                if (foundCommand is Commands.BackupCommand)
                {
                    res = new BackupJobStep(res, locatedCommands);
                }
                else
                {
                    if (foundCommand is Commands.RestoreCommand)
                    {
                        res = new RestoreJobStep(res, locatedCommands);
                    }
                }
            }
            return res;
        }
    }
}
