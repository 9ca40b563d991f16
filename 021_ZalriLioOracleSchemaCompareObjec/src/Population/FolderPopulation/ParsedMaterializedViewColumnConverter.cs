/*
 * Creates one materialized view column from its parsed in-memory settings and a 1-based position.
 * The caller works out the comment and in-memory values, and Convert only puts them onto a new
 * Column whose parent is the given view.
 */
using System;
using ZalriLio.Oracle.SchemaCompare.ObjectModel.Interfaces.Enums;
using ZalriLio.Oracle.SchemaCompare.Parser.Interfaces;

using DbMaterializedView = ZalriLio.Oracle.SchemaCompare.ObjectModel.DatabaseObjects.MaterializedView;
using DbColumn = ZalriLio.Oracle.SchemaCompare.ObjectModel.DatabaseObjects.Column;

namespace ZalriLio.Oracle.SchemaCompare.ObjectModel.Population.FolderPopulation
{
    internal class ParsedMaterializedViewColumnConverter
    {
        private readonly IColumnInMemoryParameters m_ColumnInMemoryParameters;
        /// <summary>
        /// The position passed to the Column constructor; ParsedMaterializedViewConverter numbers
        /// these from 1 in the order of the parsed columns.
        /// </summary>
        private readonly int m_ColumnId;

        public ParsedMaterializedViewColumnConverter(IColumnInMemoryParameters definition, int columnId)
        {
            m_ColumnInMemoryParameters = definition;
            m_ColumnId = columnId;
        }

        /// <summary>
        /// The caller supplies inMemory and memCompress already resolved from the column's own
        /// clause or the view's defaults; inMemoryDefault tells which one was used.
        /// </summary>
        internal IColumn Convert(DbMaterializedView materializedView, 
                                string columnComment,
                                bool inMemoryDefault, 
                                bool inMemory,
                                InMemoryMemCompress memCompress)
        {
            // Only the column name is read from the parsed definition; its in-memory fields are
            // ignored here in favour of the arguments.
            var column = new DbColumn(materializedView,
                                      m_ColumnInMemoryParameters.ColumnName,
                                      m_ColumnId, null)
            {
                InMemory = inMemory,
                InMemoryMemCompress = memCompress,
                InMemoryDefault = inMemoryDefault,
                Comment = columnComment,
                UserGenerated = true
            };
            return column;
        }
    }
}
