using System.Collections.Generic;
using ZalriLio.SqlServer.SharedGUI.ViewModels.Mappings;

namespace ZalriLio.SqlServer.SharedGUI.Services.Mappings
{
    /// <summary>
    /// This class is necessary for a few outlier apps that also use the mapping UI and need to implement the IDataMappingsService.
    /// </summary> 
    public class NullDataMappingsService : IDataMappingsService
    {
        /// <summary>
        /// Every member is a no-op, so a MappedTable using this keeps its key and where-clause
        /// state only locally.
        /// </summary>
        public void SetComparisonKey(MappedTable table, ComparisonKey comparisonKey) { }
        public void SetCustomComparisonKey(MappedTable table, IEnumerable<MappedColumn> customKeyColumns) { }
        public void IncludeExcludeTableColumnsFromComparison(string nameInOne, IEnumerable<MappedColumn> mappedColumns) { }
        public void SetWhereClauses(MappedTable table, string sourceWhereClause, string targetWhereClause) { }
        public void IncludeExcludeTablesFromComparison(IEnumerable<MappedTable> tablesToUpdate) { }

        /// <summary>
        /// Intentionally empty like the rest.
        /// </summary>
        public void SetIncludeBehaviourForNewTables(bool includeNewTablesByDefault)
        {
        }
    }
}
