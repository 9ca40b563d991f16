using System.IO;
using System.Linq;
using ZalriLio.DalbeBex.ASTParser;
using ZalriLio.DalbeBex.ASTParser.Syntax;
using ZalriLio.DalbeBex.ASTParser.Syntax.General;
using ZalriLio.DalbeBex.Engine.ReadFromFolder;
using AstIndex = ZalriLio.DalbeBex.ASTParser.Syntax.Statements.CreateOrAlter.Index;

namespace ZalriLio.DalbeBex.Engine.Registration.ReadFromFolder.Factories
{
    /// <summary>
    /// Builds relational indexes from CREATE INDEX statements and INDEX clauses of a table body:
    /// the name, UNIQUE, CLUSTERED or NONCLUSTERED, the key and INCLUDE columns, and the filter text
    /// kept for the index by the script reading.
    /// </summary>
    internal sealed class IndexFromFolderFactory
    {
        private readonly Database m_Database;
        private readonly ScriptDatabaseInformation m_DBInfo;
        private readonly IndexFilter m_IndexFilter;

        public IndexFromFolderFactory(Database database, ScriptDatabaseInformation dbInfo, IndexFilter indexFilter)
        {
            m_Database = database;
            m_DBInfo = dbInfo;
            m_IndexFilter = indexFilter;
        }

        /// <summary>
        /// A CREATE INDEX statement read from a file; it is added once all files are read, so the
        /// table or view it is on may come from a later file. An index on an object that was not
        /// read is not added.
        /// </summary>
        public RelationalIndex CreateIndex(AstIndex indexAst, FileInfo fileInfo)
        {
            var on = indexAst == null ? null : indexAst.IndexObject;
            if (on == null)
                return null;
            var owner = on.Schema ?? m_DBInfo.DefaultOwner;
            var table = (ViewTableSuperClass) m_Database.Tables[owner, on.Object] ?? m_Database.Views[owner, on.Object];
            return table == null ? null : CreateIndex(indexAst, table, fileInfo);
        }

        public RelationalIndex CreateIndex(AstIndex indexAst, ViewTableSuperClass table, FileInfo fileInfo)
        {
            var name = indexAst.NewObjectNode == null ? null : indexAst.NewObjectNode.Object;
            if (name == null || table.Indexes.ContainsKey(name))
                return null;
            // UNIQUE, CLUSTERED and COLUMNSTORE stand under the statement's index type group.
            var keywords = indexAst.GetChildren().SelectMany(c => new[] { c }.Concat(c.GetChildren())).Select(c => c.Type).ToList();
            var index = new RelationalIndex(table, name, false, m_Database.CaseSensitive)
            {
                Database = m_Database,
                Unique = keywords.Contains(StructureParserTokenTypes.UNIQUE),
                Clustered = keywords.Contains(StructureParserTokenTypes.CLUSTERED),
                Columnstore = keywords.Contains(StructureParserTokenTypes.COLUMNSTORE),
                ScriptSource = new ScriptSource(fileInfo, indexAst.TreeStart, indexAst.TreeEnd)
            };
            // The key columns and the INCLUDE list stand under the statement's ON group (an inline
            // index holds its key columns itself).
            foreach (var column in indexAst.Columns ?? indexAst.GetChildren().OfType<OrderedColumnList>().FirstOrDefault() ?? Enumerable.Empty<IOrderedColumn>())
            {
                var field = table.FieldOrViewColumn(column.ColumnName);
                if (field != null && !index.Fields.ContainsKey(column.ColumnName))
                    index.Fields.Add(new Model.IndexField(field) { Descending = column.Ordering == ColumnOrdering.Descending });
            }
            var includedList = indexAst.ChildElementNamed(StructureParserTokenTypes.IndexOn, StructureParserTokenTypes.IndexIncluding)?.getFirstChild() as Element;
            foreach (Element column in includedList == null ? Enumerable.Empty<Element>() : includedList.GetChildren())
            {
                var columnName = column is Name columnNode ? columnNode.ColumnName ?? columnNode.Object : Name.RemoveQuotesFromIdentifier(column.getText());
                var field = table.Fields[columnName];
                if (field != null && !index.Fields.ContainsKey(columnName))
                    index.Fields.Add(new Model.IndexField(field) { Included = true });
            }
            string filterText;
            m_IndexFilter.TryGetFilterText(indexAst, table, out filterText);
            index.Filter = filterText;
            table.Indexes.Add(index);
            return index;
        }
    }
}
