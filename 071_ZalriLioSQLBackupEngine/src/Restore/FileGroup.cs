/*
 * Groups the database files of one filegroup and tracks whether they are selected for restore.
 * Files join through AddFile, which also points each file back at this group; the selection state
 * is not stored but derived from the files on each read, and setting it pushes one flag down to
 * every file.
 */
using System.Collections.Generic;

namespace ZalriLio.SQLBackup.Engine.Restore
{
    public class FileGroup : IFileGroup, IFileGroupDescription
    {
        private readonly List<DatabaseFile> m_Files = new List<DatabaseFile>();
        private Database m_Database;
        private int m_ID;
        private bool m_IsDefault;
        private bool m_IsReadOnly;
        private string m_Name = string.Empty;
        private double m_Size;

        internal FileGroup()
        {
        }

        #region IFileGroup Members

        public int ID
        {
            get { return m_ID; }
            internal set { m_ID = value; }
        }

        public string Name
        {
            get { return m_Name; }
            internal set { m_Name = value; }
        }

        public bool IsDefault
        {
            get { return m_IsDefault; }
            internal set { m_IsDefault = value; }
        }

        public bool IsReadOnly
        {
            get { return m_IsReadOnly; }
            internal set { m_IsReadOnly = value; }
        }

        public double Size
        {
            get { return m_Size; }
            internal set { m_Size = value; }
        }

        public Database Database
        {
            get { return m_Database; }
            internal set { m_Database = value; }
        }

        public TriState IsSelected
        {
            get
            {
                // Counts selected files: with 2 of 4 selected the result is Partial, with 4 of 4
                // True, with 0 of 4 False.
                int count = 0;

                foreach (DatabaseFile file in m_Files)
                {
                    if (file.IsSelected)
                    {
                        count++;
                    }
                }

                // Checked before zero, so a group with no files reports True.
                if (count == m_Files.Count)
                {
                    return TriState.True;
                }
                if (count == 0)
                {
                    return TriState.False;
                }

                return TriState.Partial;
            }
            set
            {
                foreach (DatabaseFile file in m_Files)
                {
                    // Only True selects; both False and Partial clear every file.
                    file.IsSelected = value == TriState.True;
                }
            }
        }

        /// <summary>
        /// A new adaptor over the live list on each read, so files added later appear in later
        /// enumerations.
        /// </summary>
        public IEnumerable<IDatabaseFile> Files => new EnumerableAdaptor<IDatabaseFile, DatabaseFile>(m_Files);

        #endregion

        #region IFileGroupDecription Members

        public IEnumerable<IDatabaseFileDescription> FileDescriptions => new EnumerableAdaptor<IDatabaseFileDescription, DatabaseFile>(m_Files);

        #endregion

        internal void AddFile(DatabaseFile file)
        {
            m_Files.Add(file);
            // No duplicate check: adding the same file twice lists it twice.
            file.FileGroup = this;
        }
    }
}
