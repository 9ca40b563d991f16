/*
 * Erase policy that keeps a Count value alongside the inherited flag. SetDeletePriorToStart copies
 * the count into a new instance. Equals requires both objects to be count policies with an equal
 * count and flag.
 */
using System;

namespace ZalriLio.SQLBackup.Engine.Commands.Options
{
    public class EraseFilesPolicyCount : EraseFilesPolicy
    {
        private readonly Int32 m_Count;

        public EraseFilesPolicyCount(Int32 count, Boolean deletePriorToStart)
            : base(deletePriorToStart)
        {
            m_Count = count;
        }

        public Int32 Count
        {
            get { return m_Count; }
        }

        public override EraseFilesPolicy SetDeletePriorToStart(Boolean deletePriorToStart)
        {
            return new EraseFilesPolicyCount(Count, deletePriorToStart);
        }

        public override bool Equals(object obj)
        {
            var other = obj as EraseFilesPolicyCount;
            return other != null && Count == other.Count && DeletePriorToStart == other.DeletePriorToStart;
        }
    }
}
