using System.Collections.Generic;
using ZalriLio.Shared.SQL.BackupReaderInterfaces;

namespace ZalriLio.BackupReader.MTFReader
{
    /// <summary>
    /// A column of a table as the user sees it (name, type, column number from 1; 0 is the
    /// uniquifier).
    /// </summary>
    internal interface ITableColumn : IColumn
    {
    }

    internal sealed class TableColumn : ITableColumn
    {
        public TableColumn(BackupSqlType xtype, string name, int colNum)
        {
            Xtype = xtype;
            Name = name;
            ColNum = colNum;
        }

        public string Name { get; }
        public BackupSqlType Xtype { get; }
        public int ColNum { get; }
    }

    /// <summary>
    /// A table's columns over the physical schemas (one per partition) its rows are read with.
    /// The mapping takes a zero-based hobt column position to a zero-based table column position.
    /// </summary>
    internal sealed class TableSchema : ISchema
    {
        private readonly Dictionary<int, int> m_HobtToTableMap;

        /// <summary>
        /// A table that is exactly one hobt, column for column (the system tables).
        /// </summary>
        public TableSchema(HobtSchema hobtSchema)
        {
            HobtSchemas = new[] { hobtSchema };
            ColumnCount = hobtSchema.Columns.Length;
            Columns = new ITableColumn[ColumnCount];
            m_HobtToTableMap = new Dictionary<int, int>(ColumnCount);
            for (int i = 0; i < ColumnCount; i++)
            {
                IHobtColumn col = hobtSchema.Columns[i];
                Columns[i] = new TableColumn(col.Xtype, col.Name, col.ColNum);
                m_HobtToTableMap.Add(i, i);
            }
            BuildMaps();
        }

        public TableSchema(HobtSchema[] hobtSchemas, ITableColumn[] columns, Dictionary<int, int> hobtToTableMap, int columnCount)
        {
            HobtSchemas = hobtSchemas;
            Columns = columns;
            m_HobtToTableMap = hobtToTableMap;
            ColumnCount = columnCount;
            BuildMaps();
        }

        private void BuildMaps()
        {
            ColumnIDMap = new Dictionary<int, ITableColumn>(Columns.Length);
            ColumnNameMap = new Dictionary<string, ITableColumn>(Columns.Length);
            foreach (ITableColumn col in Columns)
            {
                if (col == null)
                    continue;
                ColumnIDMap[col.ColNum] = col;
                if (col.Name != null)
                    ColumnNameMap[col.Name] = col;
            }
        }

        public HobtSchema[] HobtSchemas { get; }
        public ITableColumn[] Columns { get; }
        public int ColumnCount { get; }
        public Dictionary<int, ITableColumn> ColumnIDMap { get; private set; }
        public Dictionary<string, ITableColumn> ColumnNameMap { get; private set; }

        /// <summary>
        /// Zero-based hobt column position to zero-based table column position.
        /// </summary>
        public IDictionary<int, int> HobtToTableMap => m_HobtToTableMap;

        /// <summary>
        /// The same schema with the uniquifier (column number 0) hidden from the column list and
        /// the maps; rows keep its value in their last slot.
        /// </summary>
        public TableSchema CloneWithoutUniquifier()
        {
            var columns = new ITableColumn[Columns.Length];
            for (int i = 0; i < Columns.Length; i++)
                columns[i] = Columns[i] != null && Columns[i].ColNum == 0 ? null : Columns[i];
            return new TableSchema(HobtSchemas, columns, m_HobtToTableMap, ColumnCount);
        }
    }

    /// <summary>
    /// A record read through a table schema: its values moved to the table's column positions.
    /// </summary>
    internal sealed class TableRow : IRow
    {
        public TableRow(TableSchema schema, IRow hobtRow)
        {
            var values = new Value[System.Math.Max(schema.ColumnCount, schema.Columns.Length)];
            for (int i = 0; i < hobtRow.Values.Count; i++)
                if (schema.HobtToTableMap.TryGetValue(i, out int tableIdx) && tableIdx < values.Length)
                    values[tableIdx] = hobtRow.Values[i];
            Values = values;
        }

        public IList<Value> Values { get; }
    }
}
