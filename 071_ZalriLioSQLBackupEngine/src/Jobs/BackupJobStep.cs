using ZalriLio.SQLBackup.Engine.CommandLocation;
using ZalriLio.SQLBackup.Engine.Commands;
using System.Collections.Generic;

namespace ZalriLio.SQLBackup.Engine.Jobs
{
    /// <summary>
    /// A step whose script holds a single recognised backup command.
    /// </summary>
    public class BackupJobStep : JobStep
    {
        private readonly IList<LocatedCommand> m_locatedCommands;

        public BackupJobStep(JobStep jobStep, IList<LocatedCommand> locatedCommands) : base(jobStep)
        {
            m_locatedCommands = locatedCommands;
        }

        public IList<LocatedCommand> LocatedCommands
        {
            get { return m_locatedCommands; }
        }

        public BackupCommand Command
        {
            // The factory creates this type only for a single located backup command.
            get { return (BackupCommand)m_locatedCommands[0].Command; }
        }
    }
}
