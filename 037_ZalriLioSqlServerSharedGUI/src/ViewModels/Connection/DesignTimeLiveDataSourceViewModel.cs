/*
 * Design-time live data source built with default options on the left side. It has a
 * create-database command that completes at once, a design-time live view model and an initialize
 * delegate that does nothing.
 */
using System.Threading.Tasks;
using ZalriLio.Compare.CommonUI.Interfaces;
using ZalriLio.SqlServer.ConnectionControl.Utils;
using ZalriLio.SqlServer.ConnectionControl.ViewModels;
using ZalriLio.SqlServer.SharedGUI.ViewModels.Connection.Options;
using CurrentProjectService = ZalriLio.Compare.CommonUI.Interfaces.CurrentProjectService;

namespace ZalriLio.SqlServer.SharedGUI.ViewModels.Connection
{
	public class DesignTimeLiveDataSourceViewModel : LiveDataSourceViewModel
	{
		/// <summary>
		/// A single static no-op command shared by every instance.
		/// </summary>
		private static readonly Utils.AsyncDelegateCommand s_DoNothing = new Utils.AsyncDelegateCommand(_ => Task.CompletedTask);

		public DesignTimeLiveDataSourceViewModel() : base(
			LiveDataSourceViewModelOptions.Default,
			CurrentProjectService.DataSourceSide.Left,
			s_DoNothing,
			ZalriLio.SqlServer.ConnectionControl.Utils.DesignTimeUtils.CreateILiveViewModel(),
			() => Task.CompletedTask
		)
		{
		}
	}
}
