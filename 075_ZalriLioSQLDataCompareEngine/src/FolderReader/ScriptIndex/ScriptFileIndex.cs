/*
 * Builds, caches and reloads an index of the rows found in a set of SQL script files for one
 * table, so that rows can later be enumerated in a requested sort order without parsing the
 * scripts again. ReadOrCreate either parses every script and records, for each row, its column
 * values, the parser position and the file's ordinal, or it reloads a binary cache. Newly parsed
 * rows are written to that cache only if parsing raised no errors. The cache header stores a
 * version byte, each script's name and 20-byte hash, the table name and the row count, followed by
 * the column index and the encoded rows. On reload, a hash mismatch or the legacy version byte
 * causes a full rebuild. Rows are read back through a memory-mapped view that starts right after
 * the column index. GetSortedList sorts row positions, with column names first translated to the
 * numeric IDs held in the shared column index.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using ZalriLio.Legacy.ProgressTasks;
using ZalriLio.DalbeBex.ASTParser.Errors;
using ZalriLio.DalbeBex.Engine;
using ZalriLio.DalbeBex.Engine.Scripts.Writers;
using ZalriLio.Shared.SQL.Server;
using ZalriLio.DalbeBex.Engine.ReadFromFolder;
using ZalriLio.SQLDataCompare.Engine.FolderReader;
using ZalriLio.SQLDataCompare.Engine.FolderReader.InsertReader;

namespace ZalriLio.SQLDataCompare.Engine.FolderReader.ScriptIndex
{
    /// <summary>
    /// Owns the column index, the row list and the parse errors collected while building. Dispose
    /// sets the column index and the row list to null, so members that read them cannot be used
    /// after disposal.
    /// </summary>
    class ScriptFileIndex : IDisposable
    {
        #region Class Constants

        /// <summary>
        /// Written as the first byte of every cache this class creates. A file that begins with
        /// this byte has a hash section between the version byte and the table name.
        /// </summary>
        private const int c_Version = 134;
        /// <summary>
        /// A file with this first byte has no hash section. ReadCountFromFile goes straight to the
        /// table name, and ReadInner rebuilds the index from the scripts.
        /// </summary>
        private const int c_LegacyVersion = 118;

        #endregion

        #region Member Variables

        private ScriptFileColumnIndex m_ColumnIndex;
        private List<ScriptFileIndexRow> m_ScriptFileIndexRows;
        private string m_TableName = String.Empty;
        private bool m_Disposed = false;
        /// <summary>
        /// Holds the IDs of columns that had a value too long to store. After a column is added
        /// here, every row written later by the same index writes that column as Null.
        /// </summary>
        private readonly List<ushort> m_ForceColumnNull = new List<ushort>();
        /// <summary>
        /// Filled while the scripts are parsed. If any error is present, GenerateNewScriptFileIndex
        /// skips writing the cache, so the scripts are parsed again next time.
        /// </summary>
        private readonly List<Error> m_Errors = new List<Error> ();

        #endregion

        #region Constructor

        internal ScriptFileIndex(bool isCaseSensitive)
        {
            m_ColumnIndex = new ScriptFileColumnIndex(isCaseSensitive);
            m_ScriptFileIndexRows = new List<ScriptFileIndexRow>(100);
        }

        /// <summary>
        /// Duplicate IDs are ignored, so each column ID appears at most once in the list.
        /// </summary>
        internal void SetForceColumnNull(ushort i)
        {
            if (! m_ForceColumnNull.Contains(i))
                m_ForceColumnNull.Add(i);
        }

        internal bool IsForceColumnNull(ushort i)
        {
            return m_ForceColumnNull.Contains(i);
        }

        #endregion

        #region Implementation of IDisposable

        /// <summary>
        /// Prevents this object from being enumerated over once disposed
        /// </summary>
        public void Dispose()
        {
            // The flag makes a second call do nothing instead of dereferencing the fields it has
            // already set to null.
            if (!m_Disposed)
            {
                m_ColumnIndex.Clear();
                m_ColumnIndex = null;
                m_ScriptFileIndexRows.Clear();
                m_ScriptFileIndexRows = null;

                m_Disposed = true;
                GC.SuppressFinalize(this);
            }
        }

        #endregion

        #region Public Accessors

        internal IList<ScriptFileIndexRow> IndexRows
        {
            get { return m_ScriptFileIndexRows; }
        }

        internal int Count { get { return m_ScriptFileIndexRows.Count; } }

        internal IEnumerable<Error> Errors
        {
            get
            {
                // Returns a copy, so callers cannot change the internal list, and errors added
                // later do not appear in a copy already handed out.
                return m_Errors.ToList();
            }
        }

        #endregion
        #region Getting Index Rows

        internal ScriptFileIndexRow GetRow(int r)
        {
            // An out-of-range position gives null instead of throwing. For example, r equal to
            // Count returns null.
            return r >= 0 && r < Count ? m_ScriptFileIndexRows[r] : null;
        }

        #endregion
        #region Setting up the index

        /// <summary>
        /// Must run before any rows are added, because AddScriptFileIndexRow maps column names
        /// through the column index that SetTable prepares here. A null table leaves the table name
        /// empty and the column index untouched.
        /// </summary>
        internal void InitializeIndex(Table tableInScriptFile)
        {
           if (tableInScriptFile == null)
               return;

           m_TableName = tableInScriptFile.FullyQualifiedName;
           m_ColumnIndex.SetTable(tableInScriptFile);
        }


        #endregion

        #region Writing and Reading From file

        /// <summary>
        /// Reads only the header to get the row count without loading any rows. A missing file, a
        /// path that cannot be opened, or an unrecognised version byte each give 0.
        /// </summary>
        internal static int ReadCountFromFile(string filename)
        {
            //[1B byte][Name String] - version information... this should have been checked before hand....
            //[int] -- this is our count.....
            if (!File.Exists(filename))
                return 0;
            FileStream fs;
            try
            {
                fs = (new FileInfo(filename)).OpenRead();
            }
            catch
            {
                //if the filename is a directory...
                return 0;
            }

            // Disposing the BinaryReader also closes the FileStream it wraps.
            using (BinaryReader br = new BinaryReader(fs))
            {
                int version = br.ReadByte();
                if (version == c_Version)
                {
                    // Skips the hash section. Each entry is a length-prefixed name followed by
                    // exactly 20 hash bytes.
                    int fileCount = br.ReadInt32();
                    for (int i = 0; i < fileCount; i++)
                    {
                        br.ReadString();
                        br.ReadBytes(20);
                    }
                }
                else if (version != c_LegacyVersion)
                    return 0;
                // Both the current and the legacy layout reach this point positioned at the table
                // name, which is followed by the row count.
                br.ReadString();
                return br.ReadInt32();
            }
        }

        /// <summary>
        /// Returns false only if the directory cannot be created or the file cannot be opened.
        /// Exceptions thrown while writing after the stream is open are not caught here.
        /// </summary>
        internal bool Write(string filename, FolderFileSet ffs)
        {
            //We're going to write .. and we really don't care if it fails...
            FileStream fs;
            try
            {
                string folder = Path.GetDirectoryName(filename);
                if (!Directory.Exists(folder))
                    Directory.CreateDirectory(folder);

                fs = (new FileInfo(filename)).OpenWrite();
            }
            catch
            {
                return false;
            }

            using (fs)
            {
                using (BinaryWriter binaryWriter = new BinaryWriter(fs))
                {
                    // The order of the fields written below must match what ReadCountFromFile and
                    // ReadInner read back.
                    binaryWriter.Write((byte) c_Version);

                    // hash info, so we know if this needs to be invalidated
                    var fileHashes = ffs.Hashes;

                    // Write out all of the different file names and hashes of the files.... we'll use this to 
                    // work out whether to invalidate or not...
                    binaryWriter.Write(fileHashes.Count);
                    foreach (var hash in fileHashes)
                    {
                        var filenmxxx = hash.Key;
                        var sizexxx = hash.Value;

                        binaryWriter.Write(filenmxxx);
                        // A byte array is written raw, with no length prefix. Both readers take a
                        // fixed 20 bytes per entry, so they rely on every hash being exactly 20
                        // bytes long.
                        binaryWriter.Write(sizexxx);
                    }

                    binaryWriter.Write(m_TableName);
                    binaryWriter.Write(m_ScriptFileIndexRows.Count);

                    // The column index goes straight to the FileStream, between the row count and
                    // the rows. ReadInner records the stream position after reading it as the
                    // start of the rows.
                    m_ColumnIndex.Write(fs);
                    // Each row appends its own encoding. Passing this index lets a row both check
                    // and add to the force-null column set.
                    m_ScriptFileIndexRows.ForEach(row => row.Write(fs, this));
                }
            }

            return true;
        }

        /// <summary>
        /// A null table gives an empty index and writes no cache. The file number still increases
        /// for null entries, so each stored ordinal matches the file's position in the set.
        /// </summary>
        private static ScriptFileIndex GenerateNewScriptFileIndex(Table t, FolderFileSet ffs, ScriptDatabaseInformation dbInfo, string filename)
        {
            ScriptFileIndex sfi = new ScriptFileIndex(dbInfo.CaseSensitive);

            //read all the files in our file set.... 
            bool wasSomethingRead = false;
            if (t != null)
            {
                // We can only add the index rows after having the column index read/created. So this is done afterwards.
                // Create the column index.
                sfi.InitializeIndex(t);

                //we can now go ahead and actually process all script files....
                int fileNumber = 0;
                foreach (FileInfo fi in ffs)
                {
                    if (fi != null)
                    {
                        sfi.ProcessScriptFileIntoIndex(fileNumber, fi, dbInfo);
                        wasSomethingRead = true;
                    }
                    fileNumber++;
                }
            }
            
            // If the index was generated correctly and no errors were found, just write the index to a cache
            if (wasSomethingRead && !sfi.Errors.Any())
            {
                sfi.Write(filename, ffs);
            }

            return sfi;
        }

        /// <summary>
        /// For each row read, captures the column names and values, takes the parser position as
        /// the row's file offset, and adds the row under the given file number.
        /// </summary>
        private void ProcessScriptFileIntoIndex(int fileID, FileSystemInfo fi, ScriptDatabaseInformation dbInfo)
        {
            IDCDataReader dataReader;

            if (UseFastParser.ShallI)
            {
                // Parse with a fast parser
                
                var scriptReader = new ScriptFastDataReader(dbInfo, null, null, fi.FullName);
                dataReader = scriptReader;
            }
            else
            {  
                // Parse with normal SQL Script Reader
                var scriptReader = new ScriptFastDataReader(dbInfo, null, null, fi.FullName);
                dataReader = scriptReader;
            }

            using (dataReader)
            {
                while (dataReader.Read())
                {
                    var vals = new object[dataReader.FieldCount];
                    var names = new string[dataReader.FieldCount];
                    for (int i = 0; i < names.Length; i++)
                    {
                        names[i] = dataReader.GetName(i);
                        vals[i] = dataReader.GetValue(i);
                    }
                    // Stays 0 if the reader does not expose a parser position.
                    int filePos = 0;
                    var scriptReader = dataReader as ScriptFastDataReader;
                    var fastReader = dataReader as ScriptFastDataReader;
                    if (scriptReader != null)
                    {
                        filePos = scriptReader.ParserFilePosition;
                    }
                    if (fastReader != null)
                    {
                        filePos = fastReader.ParserFilePosition;
                    }
                    // Add the row to the index
                    AddScriptFileIndexRow(names, vals, (uint)filePos, (byte)fileID);

                    // Errors are collected after every row and once more after the final Read
                    // returns false, so errors raised while reaching the end of the script are
                    // also kept.
                    m_Errors.AddRange(dataReader.LastParseErrors().ToList());
                }

                m_Errors.AddRange(dataReader.LastParseErrors().ToList());
            }

        }

        /// <summary>
        /// If there is no cache file, the index is built from the scripts. Otherwise ReadInner
        /// runs, which may itself rebuild the index or throw on an unknown version byte.
        /// </summary>
        static internal ScriptFileIndex ReadOrCreate(Table t, FolderFileSet ffs, string filename, ScriptDatabaseInformation dbInfo)
        {
            return !File.Exists(filename) ? GenerateNewScriptFileIndex(t, ffs, dbInfo, filename) : ReadInner(t, ffs, filename, dbInfo);
        }

        /// <summary>
        /// The header is read with a BinaryReader, and the rows through a memory-mapped view. If
        /// the view cannot be created, the row list stays as the empty list set up by the
        /// constructor.
        /// </summary>
        private static unsafe ScriptFileIndex ReadInner(Table t, FolderFileSet ffs, string filename, ScriptDatabaseInformation dbInfo)
        {
            ScriptFileIndex sfi = new ScriptFileIndex(dbInfo.CaseSensitive);

            //ok, if the index file exists, then we'll have to read it...
            int m_IndexRowCount;
            int fileOffset;
            using (FileStream fs = (new FileInfo(filename)).OpenRead())
            using (BinaryReader br = new BinaryReader(fs))
            {
                int indexVersion = br.ReadByte();

                switch (indexVersion)
                {
                    case c_LegacyVersion:
                        // A legacy file carries no hashes to check the scripts against, so the
                        // index is rebuilt from them.
                        return GenerateNewScriptFileIndex(t, ffs, dbInfo, filename);
                    case c_Version:
                        // Check that the files match.... create a dictionary of names and hashes....
                        Dictionary<string, byte[]> indexFileHashes = new Dictionary<string, byte[]>(StringComparer.OrdinalIgnoreCase);
                        {
                            // File names are compared ignoring case. A name that appears twice in
                            // the file makes Add throw.
                            int indexFileCount = br.ReadInt32();
                            for (int i = 0; i < indexFileCount; i++)
                            {
                                string filenmxxx = br.ReadString();
                                byte[] hash = br.ReadBytes(20);
                                indexFileHashes.Add(filenmxxx, hash);
                            }
                        }

                        // Do the actual comparisons
                        if (!DoHashesMatch(indexFileHashes, ffs.Hashes))
                        {
                            // Closes the cache before rebuilding, so that Write inside
                            // GenerateNewScriptFileIndex can open the same file again.
                            br.Close();
                            fs.Close();
                            return GenerateNewScriptFileIndex(t, ffs, dbInfo, filename);
                        }

                        sfi.m_TableName = br.ReadString();
                        m_IndexRowCount = br.ReadInt32();

                        // Replaces the column index built by the constructor with the one stored
                        // in the file.
                        sfi.m_ColumnIndex = ScriptFileColumnIndex.Read(fs, dbInfo.CaseSensitive);
                        // The position after the column index is where the first encoded row
                        // begins, matching the order used by Write.
                        fileOffset = (int)fs.Position;

                        break;
                    default:
                        throw new ArgumentOutOfRangeException("indexVersion", "Unable to process a ScriptFileIndex with version " + indexVersion);
                }
            }

            // With zero rows no mapping is opened, and the empty row list from the constructor is
            // kept.
            if (m_IndexRowCount > 0)
            {
                using (MappedFileReader mapFileReader = new MappedFileReader(filename))
                {
                    if (mapFileReader.Open())
                    {
                        IntPtr viewPtr = mapFileReader.GetFileMapping(fileOffset);

                        if (viewPtr != IntPtr.Zero)
                        {
                            sfi.m_ScriptFileIndexRows = new List<ScriptFileIndexRow>(m_IndexRowCount);

                            // ReadScriptFileIndexRow moves the pointer past each row it decodes,
                            // so successive calls read consecutive rows.
                            byte* ptr = (byte*)viewPtr.ToPointer();
                            for (int i = 0; i < m_IndexRowCount; i++)
                                sfi.m_ScriptFileIndexRows.Add(MappedFileReader.ReadScriptFileIndexRow(ref ptr));
                        }
                    }
                }
            }

            return sfi;
        }

        // compare all the keys (filenames) and hashes, making sure there are no differences
        private static bool DoHashesMatch(Dictionary<string, byte[]> indexHashes, Dictionary<string, byte[]> onDiskHashes)
        {
            // Equal counts together with every on-disk key being found means both sets of names
            // are identical. For example, two files on disk against three in the index fail
            // immediately.
            if (indexHashes.Count != onDiskHashes.Count)
                return false;

            foreach (var onDisk in onDiskHashes)
            {
                byte[] indexHash;
                if (!indexHashes.TryGetValue(onDisk.Key, out indexHash) || !ArrayEquals(indexHash, onDisk.Value))
                    return false;
            }

            return true;
        }

        private static bool ArrayEquals(ICollection<byte> arr1, ICollection<byte> arr2)
        {
            // The count check settles arrays of different lengths before any bytes are compared.
            return arr1.Count == arr2.Count && arr1.SequenceEqual(arr2);
        }

        // This function is used to directly add ScriptFileIndexRows. It is only called when we generate a new index.
        internal void AddScriptFileIndexRow(string[] indexColumnNames, object[] indexValues, uint fileOffset, byte fileNumber)
        {
            // encode the column order directly, to save time in comparisons
            ushort[] columnNames = new ushort[indexColumnNames.Length];
            // A column missing from the column index is stored as ushort.MaxValue. GetValue then
            // matches it only when asked for that exact value.
            for (int i = 0; i < columnNames.Length; i++)
            {
                string columnName = indexColumnNames[i];

                // Check if this column is already part of the column order index
                if (m_ColumnIndex.ContainsColumn(columnName))
                    columnNames[i] = m_ColumnIndex[columnName];
                else
                    columnNames[i] = ushort.MaxValue;
            }

            m_ScriptFileIndexRows.Add(new ScriptFileIndexRow(columnNames, indexValues, fileOffset, fileNumber));
        }

        #endregion

        #region Sorting the index list

        /// <summary>
        /// Columns unknown to the column index are dropped without notice, so the result can be an
        /// empty list. GetSortedList treats an empty list the same as null and leaves the order
        /// unsorted.
        /// </summary>
        private List<ScriptFileSortParamsEx> GetSortParams(ICollection<ScriptFileSortParams> sortInfo)
        {
            if (sortInfo==null || sortInfo.Count == 0)
                return null;

            ScriptFileColumnIndex copySCI = m_ColumnIndex;
            List<ScriptFileSortParamsEx> sortParams = new List<ScriptFileSortParamsEx>(sortInfo.Count);

            //translate all of the strings into sort info.... also, remove any columnIDs that we don't have....
            foreach (ScriptFileSortParams s in sortInfo)
            {
                if (copySCI.ContainsColumn(s.ColumnName))
                {
                    ScriptFileSortParamsEx sp = new ScriptFileSortParamsEx();

                    sp.m_ColumnID = copySCI[s.ColumnName];
                    sp.m_Asc = s.Ascending;
                    sp.m_BinaryNewDataTypes = s.BinaryNewDataTypes;
                    sp.m_ComparisonOptions = s.ComparisonOptions;
                    sp.m_FieldPair = s.FieldPair;
                    sp.m_Version = s.Version;
                    sortParams.Add(sp);
                }
            }

            return sortParams;
        }

        /// <summary>
        /// Stricter than GetSortParams: a single unknown column makes the whole request unusable.
        /// Null or empty input also gives false.
        /// </summary>
        internal bool CanIndex(IList<ScriptFileSortParams> sortInfo)
        {
            if (sortInfo == null || sortInfo.Count == 0)
                return false;

            //check if we can index it....

            ScriptFileColumnIndex copySCI = m_ColumnIndex;

            //every requested column has to be part of the column index....
            foreach (ScriptFileSortParams s in sortInfo)
            {
                if (!copySCI.ContainsColumn(s.ColumnName))
                    return false;
            }

            return true;
        }

        /// <summary>
        /// Sorts a list of row positions rather than the rows, so the row list keeps file order and
        /// the enumerator maps positions back to rows. Any exception other than
        /// OutOfMemoryException is logged and turned into a null result.
        /// </summary>
        internal IEnumerable<ScriptFileEntry> GetSortedList(IList<ScriptFileSortParams> sortInfo)
        {
            // create an array to sort, holding the array positions, ensuring the indexes map properly
            List<int> sortArr = new List<int>(m_ScriptFileIndexRows.Count);
            for (int i = 0; i < m_ScriptFileIndexRows.Count; i++)
                sortArr.Add(i);
            // It may be that we can't sort it, if so, just return it....

            try
            {
                var sortParams = GetSortParams(sortInfo);
                if (sortParams != null && sortParams.Count > 0)
                    // sort the array with our class
                    sortArr.Sort(new ScriptFileEntrySorter(m_ScriptFileIndexRows, sortParams));

                return new ScriptFileEntryEnumerator(sortArr, this);
            }
            catch (Exception ex)
            {
                if (ex is OutOfMemoryException)
                    throw;

                DCEngineLogger.Engine.LogWarning(ex, "Unable to generate the .sdcs for {0}", m_TableName);

                return null;
            }
        }

        #endregion
    }

    /// <summary>
    /// This class passes in column information so that we can do a sort
    /// </summary>
    internal class ScriptFileSortParams
    {
        private readonly string m_ColumnName;
        private readonly bool m_Ascending;
        private readonly FieldPair m_FieldPair;
        private readonly ComparisonOptions m_ComparisonOptions;
        private readonly SQLVersion m_Version;
        private readonly bool m_BinaryNewDataTypes;


        /// <summary>
        /// Holds the settings used to compare one column: its name, direction, field pair,
        /// comparison options, SQL version and binary flag.
        /// </summary>
        internal ScriptFileSortParams(string columnName, bool ascending, FieldPair fieldPair, ComparisonOptions comparisonOptions, SQLVersion version, bool binaryNewDataTypes)
        {
            m_ColumnName = columnName;
            m_Ascending = ascending;
            m_FieldPair = fieldPair;
            m_ComparisonOptions = comparisonOptions;
            m_Version = version;
            m_BinaryNewDataTypes = binaryNewDataTypes;
        }

        internal FieldPair FieldPair
        {
            get { return m_FieldPair; }
        }

        internal ComparisonOptions ComparisonOptions
        {
            get { return m_ComparisonOptions; }
        }

        internal bool BinaryNewDataTypes
        {
            get { return m_BinaryNewDataTypes; }
        }

        internal SQLVersion Version
        {
            get { return m_Version; }
        }

        internal bool Ascending
        {
            get { return m_Ascending; }
        }

        internal string ColumnName
        {
            get { return m_ColumnName; }
        }
    }

    /// <summary>
    /// The same settings after GetSortParams has resolved the column name to its ID in the column
    /// index. The fields are assigned directly by GetSortParams.
    /// </summary>
    internal class ScriptFileSortParamsEx
    {
        internal ushort m_ColumnID;
        internal bool m_Asc;
        internal FieldPair m_FieldPair;
        internal ComparisonOptions m_ComparisonOptions;
        internal bool m_BinaryNewDataTypes;
        internal SQLVersion m_Version;

        public ScriptFileSortParamsEx()
        {
        }
    }
   
}
