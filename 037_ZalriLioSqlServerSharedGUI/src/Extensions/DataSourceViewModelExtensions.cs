using ZalriLio.SqlServer.SharedGUI.ViewModels.Connection;
using ZalriLio.SqlServer.SharedGUI.ViewModels.Connection.Visitors;
using IDataSource = ZalriLio.Shared.SQL.IDataSource;

namespace ZalriLio.SqlServer.SharedGUI.Extensions
{
    public static class DataSourceViewModelExtensions
    {
        /// <summary>Copies this view model's settings to another of the same kind (see CopyVisitor).</summary>
        public static void CopyTo(this DataSourceViewModel from, DataSourceViewModel to)
        {
            from.Accept(new CopyVisitor(to));
        }

        /// <summary>The engine data source this view model describes (see ToDataSourceVisitor).</summary>
        public static IDataSource ToEngineDataSource(this DataSourceViewModel viewModel)
        {
            return viewModel.Accept(new ToDataSourceVisitor());
        }
    }
}
