using System;
using System.Collections.Generic;
using System.Linq;
using ZalriLio.DalbeBex.Engine;
using ZalriLio.DalbeBex.Engine.Model;
using ZalriLio.Legacy.ProgressTasks;
using ZalriLio.Shared.SQL.Server;
using ZalriLio.SQLDataCompare.Engine.FolderReader.InsertReader;
using ZalriLio.SQLDataCompare.Engine.FolderReader.ScriptIndex;
using ZalriLio.SQLDataCompare.Engine.SQLProvider;

namespace ZalriLio.SQLDataCompare.Engine.FolderReader
{
    /// <summary>
    /// Reads one side of a mapped table from a scripts folder's data file, in the order of the
    /// mapping's comparison key: the file's rows are indexed (ScriptFileIndex), the index sorted by
    /// the key columns, and the INSERTs read back in that order. Columns are laid out as
    /// SqlTableReader lays them out: the key columns first, then the other included columns, a
    /// column missing on this side read as NULL.
    /// </summary>
    internal sealed class FolderTableReader : ITableReader
    {
        private readonly IDatabase m_Database;
        private readonly FolderStructure m_FolderStructure;
        private readonly TableMapping m_TableMapping;
        private readonly ComparisonOptions m_ComparisonOptions;
        private readonly bool m_RunOnTwo;
        private readonly SQLVersion m_Version;
        private readonly FieldPairs m_AllPairs = new FieldPairs();
        private readonly FieldPairs m_MatchingFields = new FieldPairs();
        private readonly List<bool> m_MissingOnThisSide = new List<bool>();
        private TableReaderHelper.TypeData m_TypeData;
        private ScriptFastDataReader m_Reader;
        private ScriptFileIndex m_Index;
        private Exception m_LastException;
        private bool m_Cancel;

        internal FolderTableReader(IDatabase database, FolderStructure folderStructure, TableMapping mapping, ComparisonOptions options, bool runOnTwo)
        {
            m_Database = database;
            m_FolderStructure = folderStructure;
            m_TableMapping = mapping;
            m_ComparisonOptions = options;
            m_RunOnTwo = runOnTwo;
            m_Version = (SQLVersion)(database.SqlServerVersionInfo.CompatibilityLevel / 10);
        }

        public StatusEventHandler Status { get; set; }

        public void CancelOperation()
        {
            m_Cancel = true;
        }

        private void AddPair(IndexField field1, IndexField field2, bool matching, bool missing)
        {
            int ordinal = m_AllPairs.Count;
            var pair = new FieldPair(field1, field2, ordinal, ordinal, matching, ordinal);
            m_AllPairs.Add(pair);
            if (matching)
                m_MatchingFields.Add(pair);
            m_MissingOnThisSide.Add(missing);
        }

        /// <summary>
        /// Failures are kept in LastException, as SqlTableReader keeps them.
        /// </summary>
        public void Open()
        {
            try
            {
                foreach (FieldMapping entry in m_TableMapping.MatchingMappings.Where(m => m.FieldsAreNotNull()))
                    AddPair(entry.Obj1, entry.Obj2, true, false);
                foreach (FieldMapping entry in m_TableMapping.FieldMappings.Where(m => m.Include))
                {
                    IndexField mine = m_RunOnTwo ? entry.Obj2 : entry.Obj1;
                    if (mine == null)
                    {
                        IndexField other = m_RunOnTwo ? entry.Obj1 : entry.Obj2;
                        AddPair(other, other, false, true);
                    }
                    else if (!m_TableMapping.IsMatching(mine.FullyQualifiedName, m_RunOnTwo))
                        AddPair(entry.Obj1, entry.Obj2, false, false);
                }
                if (m_AllPairs.Count == 0)
                    throw new ComparisonSessionException("No columns to select on the table " + TableName + ".");
                m_TypeData = TableReaderHelper.GetTypeInfo(m_AllPairs, m_RunOnTwo);

                var table = (Table)(m_RunOnTwo ? m_TableMapping.Obj2 : m_TableMapping.Obj1);
                FolderFileSet files = m_FolderStructure.DataFilesForTable(table.Owner, table.Name);
                if (!files.HasFiles)
                    return;
                // The index stays open while the rows are read: its sorted entries read its rows.
                m_Index = ScriptFileIndex.ReadOrCreate(table, files, m_FolderStructure.GetMetaFileNameForTable(table.Owner, table.Name), m_FolderStructure.DbInfo);
                var sort = m_MatchingFields.Select(p => new ScriptFileSortParams(p.Field(m_RunOnTwo).Name, !p.Field(m_RunOnTwo).Descending, p, m_ComparisonOptions, m_Version, false)).ToList();
                IEnumerable<ScriptFileEntry> order = m_Index.CanIndex(sort) ? m_Index.GetSortedList(sort) : null;
                if (order == null)
                    throw new ComparisonSessionException("The rows of " + TableName + " can't be sorted by its comparison key.");
                m_Reader = new ScriptFastDataReader(m_FolderStructure.DbInfo, m_Database, order, files);
            }
            catch (Exception e)
            {
                m_LastException = e;
            }
        }

        private string TableName
        {
            get { return m_RunOnTwo ? m_TableMapping.Obj2.FullyQualifiedName : m_TableMapping.Obj1.FullyQualifiedName; }
        }

        /// <summary>
        /// A table with no data file has no rows.
        /// </summary>
        public bool Read()
        {
            return m_Reader != null && m_Reader.Read();
        }

        /// <summary>
        /// Each column is found in the INSERT by name; one the INSERT leaves out reads as NULL.
        /// </summary>
        public object[] CurrentRow
        {
            get
            {
                if (m_Cancel)
                    throw new OperationCanceledException();
                var row = new object[m_AllPairs.OrdinalCount];
                for (int i = 0; i < m_AllPairs.Count; i++)
                {
                    int column = m_MissingOnThisSide[i] ? -1 : m_Reader.GetOrdinal(m_AllPairs[i].Field(m_RunOnTwo).Name);
                    if (column >= 0)
                        row[i] = TableReaderHelper.ProcessRowDataEx(m_Reader, ref column, i, m_TypeData, m_ComparisonOptions, m_Version, false, m_AllPairs, m_RunOnTwo);
                }
                return row;
            }
        }

        public string LastCommand
        {
            get { return TableName; }
        }

        public Exception LastException
        {
            get { return m_LastException; }
        }

        /// <summary>
        /// The rows can be read again from the scripts, as a server's can.
        /// </summary>
        public bool HasBackingStore
        {
            get { return true; }
        }

        public FieldPairs AllPairs
        {
            get { return m_AllPairs; }
        }

        public FieldPairs MatchingFields
        {
            get { return m_MatchingFields; }
        }

        public TableMapping TableMapping
        {
            get { return m_TableMapping; }
        }

        public void Close()
        {
            if (m_Reader != null)
                m_Reader.Dispose();
            m_Reader = null;
            if (m_Index != null)
                m_Index.Dispose();
            m_Index = null;
        }

        public void Dispose()
        {
            Close();
        }
    }
}
