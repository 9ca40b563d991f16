
/*
 * Holds the description of one database file for a restore: sizes, growth settings, its filegroup
 * and whether it is selected. Code in this assembly fills the values through internal setters,
 * while IsSelected and AlternateFileName stay writable by any caller; the same object serves both
 * as IDatabaseFile and as IDatabaseFileDescription.
 */
namespace ZalriLio.SQLBackup.Engine.Restore
{
    public class DatabaseFile : IDatabaseFile, IDatabaseFileDescription
    {
        private string m_AlternateFileName = string.Empty;
        private double m_AvailableSpace;
        private string m_DisplayName = string.Empty;
        private FileGroup m_FileGroup;
        private string m_FileName = string.Empty;
        private double m_Growth;
        private int m_GrowthType;
        private int m_ID;
        private bool m_IsPrimaryFile;
        /// <summary>
        /// New files start selected, so a filegroup of freshly added files reports TriState.True
        /// until something clears them.
        /// </summary>
        private bool m_IsSelected = true;
        private double m_MaxSize;
        private double m_Size;
        private double m_UsedSpace;

        /// <summary>
        /// Internal constructor: only code in this assembly can create instances.
        /// </summary>
        internal DatabaseFile()
        {
        }

        #region IDatabaseFile Members

        public string DisplayName
        {
            get { return m_DisplayName; }
            internal set { m_DisplayName = value; }
        }

        public double AvailableSpace
        {
            get { return m_AvailableSpace; }
            internal set { m_AvailableSpace = value; }
        }

        public string FileName
        {
            get { return m_FileName; }
            internal set { m_FileName = value; }
        }

        public double Growth
        {
            get { return m_Growth; }
            internal set { m_Growth = value; }
        }

        public int GrowthType
        {
            get { return m_GrowthType; }
            internal set { m_GrowthType = value; }
        }

        public int ID
        {
            get { return m_ID; }
            internal set { m_ID = value; }
        }

        public bool IsPrimaryFile
        {
            get { return m_IsPrimaryFile; }
            internal set { m_IsPrimaryFile = value; }
        }

        public double MaxSize
        {
            get { return m_MaxSize; }
            internal set { m_MaxSize = value; }
        }

        public double Size
        {
            get { return m_Size; }
            internal set { m_Size = value; }
        }

        public double UsedSpace
        {
            get { return m_UsedSpace; }
            internal set { m_UsedSpace = value; }
        }

        public IFileGroup FileGroup
        {
            get { return m_FileGroup; }
            // The value is cast to the concrete FileGroup, so an IFileGroup of any other type
            // throws InvalidCastException; FileGroup.AddFile sets this when the file joins a
            // group.
            internal set { m_FileGroup = (FileGroup)value; }
        }

        /// <summary>
        /// Returns the same filegroup object as FileGroup, typed as its description interface; null
        /// until the file is added to a group.
        /// </summary>
        public IFileGroupDescription FileGroupDescription => m_FileGroup;

        public bool IsSelected
        {
            get { return m_IsSelected; }
            set { m_IsSelected = value; }
        }

        public string AlternateFileName
        {
            get { return m_AlternateFileName; }
            set { m_AlternateFileName = value; }
        }

        #endregion
    }
}
