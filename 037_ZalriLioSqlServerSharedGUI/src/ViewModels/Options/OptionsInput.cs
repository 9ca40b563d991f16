/*
 * Holds the data source types of a comparison's source and target. Option screens can use these
 * types without holding the project. FromProject derives both types from a project's two data
 * sources.
 */
using ZalriLio.Compare.CommonUI.Shared;
using ZalriLio.Compare.CommonUI.Shared.Extensions;
using ZalriLio.Compare.CommonUI.Shared.Model;

namespace ZalriLio.SqlServer.SharedGUI.ViewModels.Options
{
    public class OptionsInput
    {
        public OptionsInput(DataSourceType sourceDataSourceType, DataSourceType targetDataSourceType)
        {
            SourceDataSourceType = sourceDataSourceType;
            TargetDataSourceType = targetDataSourceType;
        }

        public DataSourceType SourceDataSourceType { get; }
        public DataSourceType TargetDataSourceType { get; }


        /// <summary>
        /// Maps DataSource1 to the source type and DataSource2 to the target type, each read from
        /// the adaptor that DataSourceAdaptorFactory builds for that data source.
        /// </summary>
        public static OptionsInput FromProject(IProject iproject)
        {
            var scpProject = iproject.GetSCEProject();
            var source = DataSourceAdaptorFactory.FromDataSource(scpProject.DataSource1).DataSourceType;
            var target = DataSourceAdaptorFactory.FromDataSource(scpProject.DataSource2).DataSourceType;
            return new OptionsInput(source, target);
        }
    }
}
