/*
 * Immutable list of backup disks with optional Latest and source database settings. It is created
 * from one disk, from a list, or from a checked DeviceSelectionBuilder.
 */
using System;
using ZalriLio.SQLBackup.Engine.Functional;

namespace ZalriLio.SQLBackup.Engine.Commands.Options
{
    public class DeviceSelection
    {
        /// <summary>
        /// Upper bound on the disk count, enforced by DeviceSelectionBuilder's rule check.
        /// </summary>
        public const Int32 DisksMaxLength = 32;

        readonly FList<String> m_Disks;
        readonly Latest m_latest;
        readonly String m_sourceDatabase;

        /// <summary>
        /// Leaves all fields null; used only for Default.
        /// </summary>
        DeviceSelection()
        {
        }

        public DeviceSelection(String disk)
        {
            m_Disks = FList<String>.Empty.Cons(disk);
        }

        public DeviceSelection(FList<String> disks)
        {
            m_Disks = disks;
        }

        public DeviceSelection(DeviceSelectionBuilder builder)
        {
            builder.AssertNoErrors();

            m_Disks = builder.Disks;
            m_latest = builder.Latest;
            m_sourceDatabase = builder.SourceDatabase;
        }

        public Latest Latest
        {
            get { return m_latest; }
        }

        public String SourceDatabase
        {
            get { return m_sourceDatabase; }
        }

        public static DeviceSelection Default
        {
            get { return s_Default; }
        }

        public FList<String> Disks
        {
            get { return m_Disks; }
        }

        static readonly DeviceSelection s_Default = new DeviceSelection();
    }
}
