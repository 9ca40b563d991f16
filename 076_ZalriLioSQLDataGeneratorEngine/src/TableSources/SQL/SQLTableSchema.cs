/*
 * Holds the location and column layout of one mapped table or view, as built by SQLTableDataSource
 * from a live query.
 */
using System.Collections.Generic;
using ZalriLio.SQLDataGenerator.Engine.Generators;
using ZalriLio.SQLDataGenerator.Engine.Utils;

namespace ZalriLio.SQLDataGenerator.Engine.TableSources.SQL
{
    class SQLTableSchema : ITableSchema, ITableDependencies
    {
        private readonly Dictionary<string, IColumn> m_Columns;
        private readonly string m_Database;

        public SQLTableSchema(string serverName, string database, string schema, string name, Dictionary<string, IColumn> columns)
        {
            this.ServerName = serverName;
            m_Database = database;
            Schema = schema;
            Name = name;
            m_Columns = columns;
        }

        public string ServerName { get; private set; }

        public string Schema { get; private set; }

        public string FullyQualifiedName
        {
            get { return SQLUtils.MakeFullyFullyQualifiedName(Schema, Name); }
        }

        public string Name { get; private set; }

        /// <summary>
        /// Returns the dictionary instance passed to the constructor itself, not a copy.
        /// </summary>
        public IDictionary<string, IColumn> Columns { get { return m_Columns; } }

        /// <summary>
        /// Reports the table itself as its only dependency when both server and database equal this
        /// schema's values as exact strings; otherwise the list is empty. A server name that
        /// differs only in letter case gives an empty list.
        /// </summary>
        public List<TableDependency> ListTableDependencies(string serverName, string database)
        {
            List<TableDependency> _Result = new List<TableDependency>();
            if (ServerName == serverName && m_Database == database)
            {
                _Result.Add(new TableDependency(Schema, Name));
            }
            return _Result;
        }
    }
}
