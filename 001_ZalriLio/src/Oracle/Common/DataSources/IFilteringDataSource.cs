/*
 * Contract for data sources that filter objects by type and name. It builds SQL query conditions,
 * filters script files in a folder, tests whether an object is skipped, and loads, saves or
 * deletes filters by file name. It also exposes the selected objects keyed by string and the regex
 * rules for each object type.
 */
using System.Collections.Generic;

namespace ZalriLio.Oracle.Common.DataSources
{
    /// <summary>
    /// Interface for data sources that can be filtered
    /// </summary>
    public interface IFilteringDataSource
    {
        bool IsActiveFilter { get; }
        bool IsCurrentPatternsValid { get; }
        IDictionary<string, IList<string>> SelectedObjectsList { get; }
        string GetSqlQueryCondition(string type, string objectName);

        /// <summary>
        /// A call with only type and objectName binds to the two-parameter overload, because C#
        /// prefers the candidate that needs no omitted optional arguments.
        /// </summary>
        string GetSqlQueryCondition(string type, string objectName, string objectType = null,
            string additionalPart = null, bool reverse = false, string owners = null);

        string[] FilterFolder(string[] sqlFilesList, string directory, string objectType);
        bool IsSkipped(string objectType, string objectName);
        void LoadObjects();
        void SaveFilter(string fileName);
        void DeleteFilter(string fileName);
        void AddObject(string type, string objectName);
        IEnumerable<IIgnoreRulesApproval> GetRegexList(string objectType);
    }
}
