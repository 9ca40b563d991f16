/*
 * Read-only record of one drive's name, free megabytes, label and DriveType. Only code in this
 * assembly can create one, through the internal constructor, and outsiders can only read it.
 */
using System;
using System.IO;

namespace ZalriLio.SQLBackup.Engine
{
    public class RootDrive
    {
        private readonly string m_driveName;
        private readonly DriveType m_driveType;
        private readonly string m_label;
        private readonly int m_mbFree;

        /// <summary>
        /// Stores each value exactly as given, with no validation.
        /// </summary>
        internal RootDrive(string driveName, int mbFree, string label, DriveType driveType)
        {
            m_driveName = driveName;
            m_mbFree = mbFree;
            m_label = label;
            m_driveType = driveType;
        }

        public string DriveName
        {
            get { return m_driveName; }
        }

        public int MbFree
        {
            get { return m_mbFree; }
        }

        public string Label
        {
            get { return m_label; }
        }

        public DriveType Type
        {
            get { return m_driveType; }
        }
    }
}
