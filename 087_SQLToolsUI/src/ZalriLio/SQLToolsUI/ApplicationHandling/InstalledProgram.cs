/*
 * Describes a program the tools can launch: its registry name, an inclusive range of accepted
 * major and minor versions, a display name, two icons and an optional test of whether it works
 * with a given data source. ProgramInstalledLocation reads the name and the version bounds to find
 * and register the executable path.
 */
using ZalriLio.Shared.SQL;

namespace ZalriLio.SQLToolsUI.ApplicationHandling
{
    public class InstalledProgram
    {
        public delegate bool SupportsDataSourceDelegate(IDataSource ds);

        protected uint m_MajorVersionLow;
        protected uint m_MinorVersionLow;
        protected uint m_MajorVersionHigh;
        protected uint m_MinorVersionHigh;
        protected string m_ProgramName;
        protected System.Drawing.Image m_Icon = null;
        protected System.Drawing.Image m_SmallIcon = null;

        private SupportsDataSourceDelegate m_SupportDelegate = null;

        /// <summary>
        /// This is the short form for one exact version. Low and high are both set to the given
        /// numbers, the descriptive name equals the program name, and no icons are set. For
        /// example, ("X", 3, 2) accepts only version 3.2.
        /// </summary>
        public InstalledProgram(string programName, uint majorVersion, uint minorVersion)
            : this(programName, majorVersion, minorVersion, majorVersion, minorVersion, programName, null, null)
        {
        }

        public InstalledProgram(string programName, uint majorVersionLow, uint minorVersionLow, uint majorVersionHigh, uint minorVersionHigh, string descriptiveName, System.Drawing.Image icon, System.Drawing.Image smallIcon)
        {
            m_ProgramName = programName;
            m_MajorVersionLow = majorVersionLow;
            m_MinorVersionLow = minorVersionLow;
            m_MajorVersionHigh = majorVersionHigh;
            m_MinorVersionHigh = minorVersionHigh;
            m_DescriptiveName = descriptiveName;
            m_Icon = icon;
            m_SmallIcon = smallIcon;
        }

        public string ProgramName
        {
            get { return m_ProgramName; }
        }

        public uint MajorVersionLow
        {
            get { return m_MajorVersionLow; }
        }

        public uint MajorVersionHigh
        {
            get { return m_MajorVersionHigh; }
        }
        public uint MinorVersionLow
        {
            get { return m_MinorVersionLow; }
        }

        public uint MinorVersionHigh
        {
            get { return m_MinorVersionHigh; }
        }

        public System.Drawing.Image Icon
        {
            get { return m_Icon; }
        }

        public System.Drawing.Image SmallIcon
        {
            get { return m_SmallIcon; }
        }

        /// <summary>
        /// With no delegate set, every data source is accepted, including null; otherwise the
        /// delegate's answer is returned unchanged.
        /// </summary>
        public bool SupportsDataSource(IDataSource ds)
        {
            if (m_SupportDelegate == null)
                return true;
            return m_SupportDelegate(ds);
        }

        /// <summary>
        /// Field initializers run before the constructor body, so the value the constructor stores
        /// replaces this null default.
        /// </summary>
        protected string m_DescriptiveName = null;
        public string DescriptiveName
        {
            get { return m_DescriptiveName; }
        }

        public SupportsDataSourceDelegate SupportDelegate
        {
            get { return m_SupportDelegate; }
            set { m_SupportDelegate = value; }
        }
    }
}
