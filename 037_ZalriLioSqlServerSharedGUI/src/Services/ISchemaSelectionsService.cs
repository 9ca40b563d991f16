/*
 * Sets whether one schema difference row, or the whole set through IncludeExcludeAll, is included.
 */
using ZalriLio.SqlServer.SharedGUI.Model.Schema;

namespace ZalriLio.SqlServer.SharedGUI.Services
{
    public interface ISchemaSelectionsService
    {
        void IncludeExclude(ISchemaDifferenceRow schemaDifferenceRow, bool include);

        void IncludeExcludeAll(bool include);
    }
}
