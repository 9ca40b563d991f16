using System.Collections.Generic;
using ZalriLio.Compare.CommonUI.Shared;

namespace ZalriLio.SqlServer.SharedGUI.Services
{
    /// <summary>
    /// The schema comparison product offers every kind of side its data source screens have a
    /// view model for: a live database, a backup, a snapshot, a scripts folder, source control and
    /// a data tools project.
    /// </summary>
    public class SupportedDatatypes : ISupportedDatatypes
    {
        public IEnumerable<DataSourceType> Datatypes { get; } = new[]
        {
            DataSourceType.Database, DataSourceType.Backup, DataSourceType.Snapshot,
            DataSourceType.ScriptsFolder, DataSourceType.SourceControl, DataSourceType.ScaProject
        };
    }
}
