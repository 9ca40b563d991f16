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
using ZalriLio.SqlServer.SharedGUI.Services.Settings;

namespace ZalriLio.SqlServer.SharedGUI
{
	/// <summary>
	/// Ninject module of the schema comparison product's own services, loaded after
	/// SqlServerCompareDISetup: the current project, the product's switches, help, filters and
	/// reports, the filter folder, the partner program, comparisons, options, the supported data
	/// source types and the mappings. Each has one instance per kernel.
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
		}
	}
}
