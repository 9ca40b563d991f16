using ZalriLio.Compare.CommonUI.Interfaces.CurrentProjectService;
using ZalriLio.Compare.CommonUI.Shared.Model;
using ZalriLio.SqlServer.SharedGUI.Model.Schema;

namespace ZalriLio.SqlServer.SharedGUI.Services.Common
{
    /// <summary>
    /// Records the user's ticks in the schema grid into the current project's saved selections,
    /// which the comparison replays onto each new comparison's differences.
    /// </summary>
    internal class SchemaSelectionsService : ISchemaSelectionsService
    {
        private readonly ICurrentProjectService m_CurrentProjectService;

        public SchemaSelectionsService(ICurrentProjectService currentProjectService)
        {
            m_CurrentProjectService = currentProjectService;
        }

        public void IncludeExclude(ISchemaDifferenceRow schemaDifferenceRow, bool include)
        {
            var difference = ((SchemaDifferenceRow)schemaDifferenceRow).Difference;
            ((SqlServerProject)m_CurrentProjectService.CurrentProject).Project.SelectedSyncObjects
                .AddObjectSelection(difference.Name, difference.DatabaseObjectType, difference.Type, include);
        }

        /// <summary>
        /// The grid hands every row to IncludeExclude before this, and the saved selections keep no
        /// all-or-none flag, so there is nothing more to record.
        /// </summary>
        public void IncludeExcludeAll(bool include)
        {
        }
    }
}
