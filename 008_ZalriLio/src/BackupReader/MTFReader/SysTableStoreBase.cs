using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SQLite;
using System.IO;
using System.Text;
using ZalriLio.BackupReaderInterfaces;
using ZalriLio.Shared.SQL.BackupReaderInterfaces;

namespace ZalriLio.BackupReader.MTFReader
{
    /// <summary>
    /// Keeps the system tables (and any user table asked for) that were read from the pages in a
    /// SQLite database of its own, in a new temporary directory, so they can be queried with SQL.
    /// </summary>
    internal abstract class SysTableStoreBase : ISysTableStore
    {
        protected IDbConnection m_DataStore;
        protected bool m_Bootstrapped;
        protected bool m_Initialised;
        private string m_Directory;

        public bool Initialised => m_Initialised;
        public bool Bootstrapped => m_Bootstrapped;
        public string DataStoreDirectory => m_Directory;

        protected abstract RowProvider GetRowProvider(IPageProvider pageProvider);
        public abstract void Initialise(IPageProvider pageProvider, IProgressTracker tracker);
        public abstract void InitialiseMetaInformation(IPageProvider pageProvider, IProgressTracker tracker);

        /// <summary>
        /// Creates the store's directory and database and opens it.
        /// </summary>
        protected void Open()
        {
            m_Directory = Path.Combine(Path.GetTempPath(), "BackupReader-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(m_Directory);
            var builder = new SQLiteConnectionStringBuilder { DataSource = Path.Combine(m_Directory, "systables.db") };
            m_DataStore = new SQLiteConnection(builder.ConnectionString);
            m_DataStore.Open();
        }

        public IDbCommand CreateCommand()
        {
            return m_DataStore.CreateCommand();
        }

        public static void AddParamWithValue(IDbCommand command, string name, object value)
        {
            IDbDataParameter parameter = command.CreateParameter();
            parameter.ParameterName = name;
            parameter.Value = value ?? DBNull.Value;
            command.Parameters.Add(parameter);
        }

        /// <summary>
        /// Reads a table through the catalog already in the store and keeps its rows.
        /// </summary>
        public void PopulateTable(ITableName name, IPageProvider pageProvider, ISchemaProvider schemaProvider, IProgressTracker tracker)
        {
            uint objectID = schemaProvider.GetObjectID(name.Schema, name.Name);
            if (objectID == 0)
                throw new BackupReaderException(string.Format("No object found with name '{0}'", name.Name));
            TableSchema schema = schemaProvider.GetTableSchema(objectID);
            PopulateTableFromBackupTable(name.Name, schema.Columns,
                GetRowProvider(pageProvider).GetTableRowsFromIAM(schemaProvider.GetAllocUnitID(objectID), schema, null));
        }

        public void CreateEmptyTable(ITableName name, TableSchema schema)
        {
            CreateTable(name.Name, schema.Columns);
        }

        /// <summary>
        /// Creates the table from the columns (a null or unnamed column is left out) and inserts
        /// each row, the value for columns[i] being row.Values[i].
        /// </summary>
        protected void PopulateTableFromBackupTable(string name, IColumn[] columns, IEnumerable<IRow> rows)
        {
            CreateTable(name, columns);
            var names = new StringBuilder();
            var parameters = new StringBuilder();
            var used = new List<int>();
            for (int i = 0; i < columns.Length; i++)
            {
                if (columns[i] == null || string.IsNullOrEmpty(columns[i].Name))
                    continue;
                names.Append(used.Count > 0 ? ", " : "").Append('[').Append(columns[i].Name).Append(']');
                parameters.Append(used.Count > 0 ? ", " : "").Append("@p").Append(used.Count);
                used.Add(i);
            }
            using (IDbTransaction transaction = m_DataStore.BeginTransaction())
            using (IDbCommand insert = m_DataStore.CreateCommand())
            {
                insert.Transaction = transaction;
                insert.CommandText = string.Format("INSERT INTO [{0}] ({1}) VALUES ({2})", name, names, parameters);
                foreach (IRow row in rows)
                {
                    insert.Parameters.Clear();
                    for (int p = 0; p < used.Count; p++)
                    {
                        Value value = used[p] < row.Values.Count ? row.Values[used[p]] : null;
                        AddParamWithValue(insert, "@p" + p, value == null ? null : value.GetValue());
                    }
                    insert.ExecuteNonQuery();
                }
                transaction.Commit();
            }
        }

        private void CreateTable(string name, IColumn[] columns)
        {
            var definition = new StringBuilder();
            foreach (IColumn column in columns)
            {
                if (column == null || string.IsNullOrEmpty(column.Name))
                    continue;
                definition.Append(definition.Length > 0 ? ", " : "").Append('[').Append(column.Name).Append("] ").Append(StoreType(column.Xtype));
            }
            using (IDbCommand create = m_DataStore.CreateCommand())
            {
                create.CommandText = string.Format("CREATE TABLE [{0}] ({1})", name, definition);
                create.ExecuteNonQuery();
            }
        }

        /// <summary>
        /// The SQLite type a column's values are kept as.
        /// </summary>
        private static string StoreType(BackupSqlType type)
        {
            switch (type)
            {
                case BackupSqlType.sqlBit:
                    return "boolean";
                case BackupSqlType.sqlTinyint:
                case BackupSqlType.sqlSmallint:
                case BackupSqlType.sqlInt:
                case BackupSqlType.sqlBigint:
                    return "integer";
                case BackupSqlType.sqlReal:
                case BackupSqlType.sqlFloat:
                    return "real";
                case BackupSqlType.sqlDecimal:
                case BackupSqlType.sqlNumeric:
                case BackupSqlType.sqlMoney:
                case BackupSqlType.sqlSmallmoney:
                    return "numeric";
                case BackupSqlType.sqlDatetime:
                case BackupSqlType.sqlSmalldatetime:
                    return "datetime";
                case BackupSqlType.sqlChar:
                case BackupSqlType.sqlVarchar:
                case BackupSqlType.sqlNchar:
                case BackupSqlType.sqlNvarchar:
                case BackupSqlType.sqlText:
                case BackupSqlType.sqlNtext:
                case BackupSqlType.sqlXml:
                    return "text";
                default:
                    return "blob";
            }
        }

        public virtual void Dispose()
        {
            if (m_DataStore != null)
            {
                m_DataStore.Dispose();
                m_DataStore = null;
                SQLiteConnection.ClearAllPools();
                try
                {
                    Directory.Delete(m_Directory, true);
                }
                catch (IOException)
                {
                }
            }
        }
    }
}
