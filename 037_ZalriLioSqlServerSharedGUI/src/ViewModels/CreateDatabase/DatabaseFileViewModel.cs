/*
 * Holds one row of the database file grid: logical name, file type, filegroup, folder and file
 * name, each raising PropertyChanged when it changes. It keeps the names it was built with as
 * Original values, and the names its owner last generated as Default values. Comparing the current
 * names with the defaults tells the owner whether the user has edited a name before it replaces
 * that name on a database rename.
 */
using System.ComponentModel;
using System.Runtime.CompilerServices;
using ZalriLio.Compare.CommonUI.Shared.Utils;
using ZalriLio.DalbeBex.Engine;

namespace ZalriLio.SqlServer.SharedGUI.ViewModels.CreateDatabase
{
    public class DatabaseFileViewModel : INotifyPropertyChanged
    {
        readonly IFileNameSanitizer m_FileNameSanitizer;
        string m_Filegroup;
        string m_FileName;
        string m_FilePath;
        FileTypeViewModel m_FileType;
        string m_LogicalName;

        public DatabaseFileViewModel(IFileNameSanitizer fileNameSanitizer,
            string logicalName,
            FileTypeViewModel fileType,
            string filegroup,
            string filePath,
            string fileName,
            bool isEditable)
        {
            // Original names are set only here in this class and feed every later rename. Default
            // names start equal to them and are overwritten by the owner after each rename.
            OriginalLogicalName = logicalName;
            OriginalFileName = fileName;

            DefaultLogicalName = logicalName;
            DefaultFileName = fileName;

            m_FileNameSanitizer = fileNameSanitizer;
            // The constructor stores the file name as given, without sanitizing it; only the
            // FileName setter sanitizes.
            m_LogicalName = logicalName;
            m_FileType = fileType;
            m_Filegroup = filegroup;
            m_FilePath = filePath;
            m_FileName = fileName;
            IsEditable = isEditable;
        }

        public string OriginalLogicalName { get; set; }
        public string OriginalFileName { get; set; }

        public string DefaultLogicalName { get; set; }
        public string DefaultFileName { get; set; }

        public string LogicalName
        {
            get { return m_LogicalName; }
            set
            {
                if (value == m_LogicalName)
                {
                    return;
                }
                m_LogicalName = value;
                OnPropertyChanged();
            }
        }

        public FileTypeViewModel FileType
        {
            get { return m_FileType; }
            set
            {
                if (value == m_FileType)
                {
                    return;
                }
                m_FileType = value;
                OnPropertyChanged();
            }
        }

        public string Filegroup
        {
            get { return m_Filegroup; }
            set
            {
                if (value == m_Filegroup)
                {
                    return;
                }
                m_Filegroup = value;
                OnPropertyChanged();
            }
        }

        public string FilePath
        {
            get { return m_FilePath; }
            set
            {
                if (value == m_FilePath)
                {
                    return;
                }
                m_FilePath = value;
                OnPropertyChanged();
            }
        }

        public string FileName
        {
            get { return m_FileName; }
            set
            {
                // Sanitizes before comparing. If sanitizing turns the typed text into the stored
                // name, nothing changes and no event is raised.
                string sanitizedFileName = m_FileNameSanitizer.SanitizeForFileName(value);
                if (sanitizedFileName == m_FileName)
                {
                    return;
                }
                m_FileName = sanitizedFileName;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// Fixed at construction. The owner's remove command checks it, so non-editable files can't
        /// be removed.
        /// </summary>
        public bool IsEditable { get; }

        /// <summary>
        /// Builds a new DatabaseFile on every read from the current values. FileType must not be
        /// null, or reading its FileTypeOption throws.
        /// </summary>
        public DatabaseFile DatabaseFile
        {
            get
            {
                return new DatabaseFile
                {
                    LogicalName = LogicalName,
                    FileType = FileType.FileTypeOption,
                    FileGroup = Filegroup,
                    Path = FilePath,
                    FileName = FileName
                };
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;

        protected virtual void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            var handler = PropertyChanged;
            handler?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
