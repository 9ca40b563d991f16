/*
 * Supplies column values by picking whole files from a folder and returning their contents as
 * bytes, XML or text, depending on the column's SQL type. GetNonNullEnumerator calls ReadFiles,
 * which lists matching files through GetFileNames and keeps in memory only those shorter than
 * m_MaxLength. It then pairs that list with a seeded random or unique index sequence. Indexer
 * walks those indexes lazily, and GetItem reads any uncached file from disk by the same index in
 * m_fileNames, so ReadFiles must run before any item is fetched. GetMessages reports a missing
 * folder as an error and an empty match as a warning.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Data.SqlTypes;
using System.ComponentModel;
using System.Drawing.Design;
using System.Windows.Forms;
using System.Windows.Forms.Design;
using ZalriLio.DalbeBex.Engine;
using ZalriLio.SQLDataGenerator.Engine;
using ZalriLio.SQLDataGenerator.Engine.Generators;
using ZalriLio.SQLDataGenerator.Engine.Generators.Messages;
using ZalriLio.SQLDataGenerator.Engine.Generators.Static;
using ZalriLio.SQLDataGenerator.Engine.Generators.Support;
using ZalriLio.SQLDataGenerator.Generators.Resources;

namespace ZalriLio.SQLDataGenerator.Generators.Binary
{
    [Generator(typeof (byte[]), "Generic", "File Import", "Imports contents from a specified file", DefaultScore = 0)]
    [SupportSqlType(SqlType.Binary)]
    [SupportSqlType(SqlType.Image)]
    [SupportSqlType(SqlType.VarBinary)]
    [SupportSqlType(SqlType.Blob)]
    [SupportSqlType(SqlType.Char)]
    [SupportSqlType(SqlType.NChar)]
    [SupportSqlType(SqlType.NText)]
    [SupportSqlType(SqlType.Text)]
    [SupportSqlType(SqlType.NVarChar)]
    [SupportSqlType(SqlType.Xml)]
    [SupportSqlType(SqlType.VarChar)]
    public class FileImportGenerator : GeneratorBase, IUniqueableGenerator, IGeneratorUI, IGeneratorUIStyle,
                                       IErrorsAndWarnings
    {
        private const int MAX_CACHEDFILESIZE = 32768; // Don't keep any files bigger than this onto memory.

        /// <summary>
        /// Upper bound for MinLength and MaxLength; int.MaxValue when the column has no size limit.
        /// </summary>
        protected int m_DefinedSize;
        /// <summary>
        /// File paths found by the last ReadFiles call, in the same order as the list it returns,
        /// so GetItem can reopen uncached files by index.
        /// </summary>
        private string[] m_fileNames;
        /// <summary>
        /// While true, the setters skip the min-not-above-max check, so MinLength and MaxLength can
        /// be assigned in either order.
        /// </summary>
        protected bool m_Initializing;
        protected int m_MaxLength;
        protected int m_MinLength;
        /// <summary>
        /// Fixed at construction; Indexer uses it to choose whether to yield bytes, a SqlXml or a
        /// string.
        /// </summary>
        private readonly SqlType m_SqlType;
        /// <summary>
        /// Lazily created editor control; either UI property setter clears it.
        /// </summary>
        private UserControl m_UI;

        #region Constructor

        public FileImportGenerator(GeneratorParameters parameters) : base(parameters)
        {
            m_SqlType = parameters.Field.SqlType;

            if (m_Parameters != null)
            {
                // Image, NText and Text carry no size limit, so their declared size is ignored.
                if (parameters.Field.SqlType == SqlType.Image || parameters.Field.SqlType == SqlType.NText ||
                    parameters.Field.SqlType == SqlType.Text)
                {
                    m_DefinedSize = -1; // No defined limit
                }
                else
                {
                    m_DefinedSize = parameters.Field.DefinedSize;
                }

                // Any negative size, including the -1 above, means unlimited and becomes
                // int.MaxValue, so the setters' range checks never reject a value for being too
                // long.
                if (m_DefinedSize < 0)
                {
                    m_DefinedSize = int.MaxValue;
                }

                if (parameters.GetSqlType() == SqlType.Xml)
                {
                    SearchPattern = "*.xml"; // Only match .xml files to begin with.
                }
            }
            m_MinLength = 0;
            // MaxLength starts as the smaller of the column size and the cache limit. A
            // VarChar(100) gives 100 and an unlimited Text column gives 32768. If m_Parameters was
            // null, m_DefinedSize keeps its default 0, so the max is 0.
            m_MaxLength = (m_DefinedSize < MAX_CACHEDFILESIZE) ? m_DefinedSize : MAX_CACHEDFILESIZE;
        }

        #endregion Constructor

        #region Public Properties

        [Category("Apperance"), Description("This is a description"), DisplayName("Folder Name"),
         Editor(typeof (FolderNameEditor), typeof (UITypeEditor))]
        public string FolderName { get; set; } = 
            ApplicationOptions.Options.Value(NamedApplicationOptions.CustomDatafilesFolder) as string;

        public string SearchPattern { get; set; } = "*.*"; 

        public bool IncludeSubDirectories { get; set; }

        /// <summary>
        /// Valid range is 0 to m_DefinedSize, and the value must not exceed MaxLength unless
        /// m_Initializing is set.
        /// </summary>
        public int MinLength
        {
            get { return m_MinLength; }
            set
            {
                if (!m_Initializing && value.CompareTo(m_MaxLength) > 0)
                {
                    throw new ArgumentOutOfRangeException(ExceptionStrings.MinMustBeLessThanEqualToMax);
                }
                if ((value < 0) || (value > m_DefinedSize))
                {
                    throw new ArgumentOutOfRangeException(ExceptionStrings.InvalidLength);
                }
                m_MinLength = value;
            }
        }

        /// <summary>
        /// Same rules as MinLength, mirrored; ReadFiles also uses this value as its threshold for
        /// caching a file's bytes.
        /// </summary>
        public int MaxLength
        {
            get { return m_MaxLength; }
            set
            {
                if (!m_Initializing && value.CompareTo(m_MinLength) < 0)
                {
                    throw new ArgumentOutOfRangeException(ExceptionStrings.MinMustBeLessThanEqualToMax);
                }
                if ((value < 0) || (value > m_DefinedSize))
                {
                    throw new ArgumentOutOfRangeException(ExceptionStrings.InvalidLength);
                }
                m_MaxLength = value;
            }
        }

        /// <summary>
        /// A rooted FolderName is used as it stands, while a relative one such as "Names" is placed
        /// under the path held in the CustomDatafilesFolder option.
        /// </summary>
        private string ResolveFolderName
        {
            get
            {
                string result = FolderName;
                if (!Path.IsPathRooted(result))
                {
                    result = Path.Combine(ApplicationOptions.Options.Value(NamedApplicationOptions.CustomDatafilesFolder) as string, result);
                }
                return result;
            }
        }

        #endregion Public Properties

        /// <summary>
        /// Stops after the missing-folder error, so the empty-match warning appears only when the
        /// folder exists. The error quotes FolderName as entered, while the warning shows the
        /// resolved path.
        /// </summary>
        public IEnumerable<GeneratorMessage> GetMessages()
        {
            if (!Directory.Exists(ResolveFolderName))
            {
                yield return new Error("Missing folder",
                    string.Format("Folder '{0}' does not exist", FolderName));
                yield break;
            }
            if (GetFileNames().Length == 0)
            {
                yield return new Warning("No files found",
                    string.Format("No files found in folder '{0}' matching '{1}'",
                        ResolveFolderName, SearchPattern));
            }
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public UIGeneratorStyle UIGeneratorStyle
        {
            // Always reports the file-import style, so it is hidden from designer serialization.
            get { return UIGeneratorStyle.FileImportUIGenerator; }
        }

        #region IUniqueableGenerator Members

        public bool Unique { get; set; }

        #endregion

        /// <summary>
        /// Files are read when this method is called, not when enumeration starts, because
        /// ReadFiles is invoked directly; only the per-item conversion in Indexer is deferred.
        /// </summary>
        public override IEnumerator GetNonNullEnumerator(GenerationSession session)
        {
            IList<byte[]> list = ReadFiles();
            int count = list.Count;
            // Both sequences are built from the file count and m_Seed; Unique selects
            // RandomSequence.UniqueValues instead of RandomValues.
            IEnumerable<int> ints = Unique
                                        ? RandomSequence.UniqueValues(count, m_Seed)
                                        : RandomSequence.RandomValues(count, m_Seed);

            return Indexer(list, ints).GetEnumerator();
        }


        private static SqlXml ToXml(byte[] bytes)
        {
            // The stream over the file bytes is opened read-only.
            return new SqlXml(new MemoryStream(bytes, false));
        }

        private static string AsString(byte[] bytes)
        {
            // StreamReader defaults to UTF-8 and switches encoding when the bytes begin with a
            // byte order mark, so Unicode files decode correctly.
            StreamReader sr = new StreamReader(new MemoryStream(bytes, false));
            return sr.ReadToEnd();
        }


        /// <summary>
        /// Gets the bytes for the given item
        /// </summary>
        /// <param name="list">List of bytes, containing contents of files</param>
        /// <param name="itemId">ID into the given list</param>
        /// <returns>Bytes of file</returns>
        private byte[] GetItem(IList<byte[]> list, int itemId)
        {
            byte[] items = list[itemId];
            // A null slot marks a file too large to cache. It is reread from disk on every pick
            // and never stored back, so large files are not held in memory.
            if (items == null)
            {
                using (FileStream stream = File.OpenRead(m_fileNames[itemId]))
                {
                    if (stream.CanRead)
                    {
                        // Since we know the size, read the whole lot into a preallocated array.
                        long length = stream.Length;
                        items = new byte[length];
                        stream.Read(items, 0, (int) length);
                    }
                }
            }

            return items;
        }


        /// <summary>
        /// Where all the magic happens
        /// </summary>
        private IEnumerable Indexer(IList<byte[]> list, IEnumerable<int> ints)
        {
            // Generate value based on picked value and SqlType
            foreach (int iItemId in ints)
            {
                byte[] item = GetItem(list, iItemId);

                // Binary types get the raw bytes, Xml gets a SqlXml and character types get
                // decoded text; any other type yields the literal string "Not supported".
                switch (m_SqlType)
                {
                    case SqlType.Binary:
                    case SqlType.Image:
                    case SqlType.VarBinary:
                    case SqlType.Blob:
                        yield return item;
                        break;

                    case SqlType.Xml:
                        yield return ToXml(item);
                        break;

                    case SqlType.NChar:
                    case SqlType.Char:
                    case SqlType.NText:
                    case SqlType.Text:
                    case SqlType.NVarChar:
                    case SqlType.VarChar:
                        yield return AsString(item);
                        break;
                    default:
                        yield return "Not supported";
                        break;
                }
            }
        }

        private IList<byte[]> ReadFiles()
        {
            // A missing folder gives an empty list and leaves m_fileNames unchanged.
            if (!Directory.Exists(ResolveFolderName))
            {
                return new List<byte[]>();
            }
            // Refreshed here so that GetItem's index lookups match the array built below.
            m_fileNames = GetFileNames();

            byte[][] files = new byte[m_fileNames.Length][];
            int i = 0;
            foreach (string fileName in m_fileNames)
            {
                using (FileStream stream = File.OpenRead(fileName))
                {
                    if (stream.CanRead)
                    {
                        // Since we know the size, read the whole lot into a preallocated array.
                        long length = stream.Length;
                        byte[] subBytes = null;
                        // Keeping all of the files in memory may be too restrictive. 
                        // So, we only do this if the size is less than the maximum length.
                        if (length < m_MaxLength)
                        {
                            // Only files strictly shorter than m_MaxLength are cached. With the
                            // default 32768, a 40000-byte file stays null here and is read later
                            // by GetItem.
                            subBytes = new byte[length];
                            stream.Read(subBytes, 0, (int) length);
                        }
                        files[i++] = subBytes;
                    }
                }
            }
            return files;
        }

        private string[] GetFileNames()
        {
            SearchOption searchOption = IncludeSubDirectories ? SearchOption.AllDirectories : SearchOption.TopDirectoryOnly;
            List<string> paths = new List<string>();

            // Several patterns may be joined with ';', so "*.xml;*.txt" runs two searches; a file
            // that matches both patterns is added twice.
            string[] searchExtensions = SearchPattern.Split(';');
            foreach (string searchExtension in searchExtensions)
            {
                string[] foundPaths;
                try
                {
                    // A pattern that makes GetFiles throw contributes no files instead of failing
                    // the whole search.
                    foundPaths = Directory.GetFiles(ResolveFolderName, searchExtension, searchOption);
                }
                catch
                {
                    foundPaths = new string[0];
                }

                foreach (string foundPath in foundPaths)
                {
                    FileAttributes attributes = File.GetAttributes(foundPath);
                    // Hidden, system, directory and device entries are skipped.
                    if ((attributes & (FileAttributes.Hidden | FileAttributes.System | FileAttributes.Directory |
                                       FileAttributes.Device)) == 0)
                        paths.Add(foundPath);
                }
            }
            return paths.ToArray();
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public UserControl UserControl
        {
            get
            {
                // Created on first access. Both setters ignore the assigned value and only drop
                // the control, so the next get builds a fresh FileImportUI.
                if (m_UI == null)
                {
                    m_UI = new FileImportUI(this);
                }
                return m_UI;
            }
            set { m_UI = null; }
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public IGeneratorSimpleUI IGeneratorSimpleUI
        {
            // Null when the control does not implement IGeneratorSimpleUI.
            get { return UserControl as IGeneratorSimpleUI; }
            set { m_UI = null; }
        }
    }
}
