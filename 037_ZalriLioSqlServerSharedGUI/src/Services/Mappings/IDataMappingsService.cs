/*
 * Edits data comparison mappings. It sets a table's comparison key or custom key columns, includes
 * or excludes columns by table name and tables, sets separate where clauses for source and target,
 * and chooses whether new tables are included by default.
 */
using System.Collections.Generic;
using ZalriLio.SqlServer.SharedGUI.ViewModels.Mappings;

namespace ZalriLio.SqlServer.SharedGUI.Services.Mappings
{
    public interface IDataMappingsService
    {
        void SetComparisonKey(MappedTable table, ComparisonKey comparisonKey);
        void SetCustomComparisonKey(MappedTable table, IEnumerable<MappedColumn> customKeyColumns);
        void IncludeExcludeTableColumnsFromComparison(string nameInOne, IEnumerable<MappedColumn> mappedColumns);

        void SetWhereClauses(MappedTable table, string sourceWhereClause, string targetWhereClause);

        void IncludeExcludeTablesFromComparison(IEnumerable<MappedTable> tablesToUpdate);

        void SetIncludeBehaviourForNewTables(bool includeNewTablesByDefault);
    }
}
