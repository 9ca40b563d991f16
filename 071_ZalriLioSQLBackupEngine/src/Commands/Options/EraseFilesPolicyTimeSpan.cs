/*
 * Erase policy that keeps a TimeSpan alongside the inherited flag. SetDeletePriorToStart copies
 * the span into a new instance. Equals requires both objects to be time-span policies with an
 * equal span and flag.
 */
using System;

namespace ZalriLio.SQLBackup.Engine.Commands.Options
{
    public class EraseFilesPolicyTimeSpan : EraseFilesPolicy
    {
        private readonly TimeSpan m_TimeSpan;

        public EraseFilesPolicyTimeSpan(TimeSpan timeSpan, Boolean deletePriorToStart)
            : base(deletePriorToStart)
        {
            m_TimeSpan = timeSpan;
        }

        public TimeSpan TimeSpan
        {
            get { return m_TimeSpan; }
        }

        public override EraseFilesPolicy SetDeletePriorToStart(Boolean deletePriorToStart)
        {
            return new EraseFilesPolicyTimeSpan(TimeSpan, deletePriorToStart);
        }

        public override bool Equals(object obj)
        {
            var other = obj as EraseFilesPolicyTimeSpan;
            return other != null && TimeSpan == other.TimeSpan && DeletePriorToStart == other.DeletePriorToStart;
        }
    }
}
