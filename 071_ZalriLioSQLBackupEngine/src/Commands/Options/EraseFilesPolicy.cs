/*
 * Base for rules on removing old backup files, holding only whether removal happens before the
 * operation starts. Instances are immutable: SetDeletePriorToStart returns a new policy, and
 * equality compares the flag.
 */
using System;

namespace ZalriLio.SQLBackup.Engine.Commands.Options
{
    public abstract class EraseFilesPolicy
    {
        private readonly Boolean m_DeletePriorToStart;

        protected EraseFilesPolicy(Boolean deletePriorToStart)
        {
            m_DeletePriorToStart = deletePriorToStart;
        }

        public Boolean DeletePriorToStart
        {
            get { return m_DeletePriorToStart; }
        }

        public override bool Equals(object obj)
        {
            EraseFilesPolicy other = obj as EraseFilesPolicy;
            return other != null
                && other.m_DeletePriorToStart == m_DeletePriorToStart;
        }

        public abstract EraseFilesPolicy SetDeletePriorToStart(Boolean deletePriorToStart);
    }
}
