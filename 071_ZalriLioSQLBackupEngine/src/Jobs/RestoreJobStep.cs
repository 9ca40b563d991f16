/*
 * Adds the commands located in a job step's script to a copy of that step. LocatedCommand and
 * Command read only the first entry, so the list must not be empty.
 */
using ZalriLio.SQLBackup.Engine.CommandLocation;
using ZalriLio.SQLBackup.Engine.Commands;
using System.Collections.Generic;

namespace ZalriLio.SQLBackup.Engine.Jobs
{
    public class RestoreJobStep : JobStep
    {
        private readonly IList<LocatedCommand> m_locatedCommands;
    
        public RestoreJobStep(JobStep jobStep, IList<LocatedCommand> locatedCommands) : base(jobStep)
        {
            m_locatedCommands = locatedCommands;
        }

        public IList<LocatedCommand> LocatedCommands
        {
            get { return m_locatedCommands; }
        }

        public LocatedCommand LocatedCommand
        {
            // JobStepFactory builds this type only when exactly one command was located.
            get { return m_locatedCommands[0]; }
        }

        public Command Command
        {
            get { return m_locatedCommands[0].Command; }
        }
    }
}
