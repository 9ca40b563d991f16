using ZalriLio.DalbeBex.Engine;
using ZalriLio.DalbeBex.Engine.UIProject.UIProject;
using IDataSource = ZalriLio.Shared.SQL.IDataSource;

namespace ZalriLio.Compare.CommonUI.Shared.Model
{
    /// <summary>An engine data source as the screens classify it.</summary>
    public class DataSourceAdaptor
    {
        public DataSourceAdaptor(DataSourceType dataSourceType)
        {
            DataSourceType = dataSourceType;
        }

        public DataSourceType DataSourceType { get; }
    }

    public static class DataSourceAdaptorFactory
    {
        /// <summary>A source of a kind the screens don't show (or none) is Unspecified.</summary>
        public static DataSourceAdaptor FromDataSource(IDataSource dataSource)
        {
            switch (dataSource)
            {
                case LiveDatabaseSource _:
                    return new DataSourceAdaptor(DataSourceType.Database);
                case BackupDatabaseSource _:
                    return new DataSourceAdaptor(DataSourceType.Backup);
                case SnapshotSource _:
                    return new DataSourceAdaptor(DataSourceType.Snapshot);
                case FolderDataSource _:
                    return new DataSourceAdaptor(DataSourceType.ScriptsFolder);
                case SourceControlDataSource _:
                    return new DataSourceAdaptor(DataSourceType.SourceControl);
                case ScaDataSource _:
                    return new DataSourceAdaptor(DataSourceType.ScaProject);
                default:
                    return new DataSourceAdaptor(DataSourceType.Unspecified);
            }
        }
    }
}
