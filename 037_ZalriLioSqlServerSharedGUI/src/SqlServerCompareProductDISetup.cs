using Ninject.Modules;
using ZalriLio.Compare.CommonUI.Interfaces.CurrentProjectService;
using ZalriLio.Compare.CommonUI.Interfaces.HelpService;
using ZalriLio.Compare.CommonUI.Interfaces.HelpTextService;
using ZalriLio.Compare.CommonUI.Interfaces.ReportService;
using ZalriLio.Compare.CommonUI.Interfaces.SettingsService;
using ZalriLio.Compare.CommonUI.Shared.Model.Options;
using ZalriLio.Compare.CommonUI.Shared.Services;
using ZalriLio.SqlServer.SharedGUI.Services;
using ZalriLio.SqlServer.SharedGUI.Services.Mappings;
using ZalriLio.SqlServer.SharedGUI.Services.ScriptsFolders;
using ZalriLio.SqlServer.SharedGUI.Services.Settings;
using ZalriLio.SqlServer.SharedGUI.Services.Snapshots;
using ZalriLio.Compare.CommonUI.Interfaces.ScriptsFolderDialogService;
using ZalriLio.Compare.CommonUI.Interfaces.SnapshotService;
using ZalriLio.Compare.CommonUI.Shared.Services.ScriptsFolders;
using ZalriLio.Compare.CommonUI.Shared.Services.Snapshots;

namespace ZalriLio.SqlServer.SharedGUI
{
	/// <summary>
	/// Ninject module of the schema comparison product's own services, loaded after
	/// SqlServerCompareDISetup: the current project, the product's switches, help, filters and
	/// reports, the filter folder, the partner program, comparisons, options, the supported data
	/// source types, the mappings, and creating snapshots and scripts folders. Each has one instance per kernel.
	/// </summary>
	public class SqlServerCompareProductDISetup : NinjectModule
	{
		public override void Load()
		{
			Bind<ICurrentProjectService>().To<CurrentProjectService>().InSingletonScope();
			Bind<IApplicationConfiguration>().To<ApplicationConfiguration>().InSingletonScope();
			Bind<IHelpService>().To<HelpService>().InSingletonScope();
			Bind<IHelpTextService>().To<HelpTextService>().InSingletonScope();
			Bind<IFilterService>().To<FilterService>().InSingletonScope();
			Bind<IReportsService>().To<ReportsService>().InSingletonScope();
			Bind<IFilterSettingsService>().To<FilterSettingsService>().InSingletonScope();
			Bind<IPartnerProgramService>().To<PartnerProgramService>().InSingletonScope();
			Bind<IComparisonService>().To<ComparisonService>().InSingletonScope();
			Bind<IOptionsService>().To<OptionsService>().InSingletonScope();
			Bind<ISupportedDatatypes>().To<SupportedDatatypes>().InSingletonScope();
			Bind<IMappingServiceFactory>().To<SchemaMappingServiceFactory>().InSingletonScope();
			Bind<ISnapshotCreationService>().To<SnapshotCreationService>().InSingletonScope();
			Bind<ISnapshotDialogService>().To<SnapshotDialogService>().InSingletonScope();
			Bind<IScriptsFolderCreationService>().To<ScriptsFolderCreationService>().InSingletonScope();
			Bind<IScriptsFolderDialogService>().To<ScriptsFolderDialogService>().InSingletonScope();
			Bind<ZalriLio.Compare.CommonUI.Interfaces.IObjectSyncScriptFormLauncher>().To<ObjectSyncScriptFormLauncher>().InSingletonScope();
		}
	}
}
