/*
 * Ninject module that registers the common UI services. Most are singletons shared for the
 * kernel's lifetime, the rest are created per request, and the dependency-provider bindings stack
 * several implementations of one interface through injection conditions.
 */
using System;
using System.ComponentModel;
using Ninject;
using Ninject.Modules;
using ZalriLio.SQLPrompt.CommonUI.BulkActions.Format;
using ZalriLio.SQLPrompt.CommonUI.CheckForUpdates;
using ZalriLio.SQLPrompt.CommonUI.CodeAnalysis.Interfaces;
using ZalriLio.SQLPrompt.CommonUI.CodeAnalysis.ToolWindowPanes;
using ZalriLio.SQLPrompt.CommonUI.Commands.Menu;
using ZalriLio.SQLPrompt.CommonUI.FindInvalidObjects;
using ZalriLio.SQLPrompt.CommonUI.Forms;
using ZalriLio.SQLPrompt.CommonUI.Options;
using ZalriLio.SQLPrompt.CommonUI.Plugins.Host;
using ZalriLio.SQLPrompt.CommonUI.Plugins.Services;
using ZalriLio.SQLPrompt.CommonUI.ProductIntegration;
using ZalriLio.SQLPrompt.CommonUI.ProductIntegration.DependencyTracker;
using ZalriLio.SQLPrompt.CommonUI.TaskExecuter;
using ZalriLio.SQLPrompt.CommonUI.Transparency;
using ZalriLio.SQLPrompt.CommonUI.Utils;
using ZalriLio.SQLPrompt.CommonUI.ValueAwareness.Welcome;
using ZalriLio.SqlPrompt.Core.Licensing;
using ZalriLio.SqlPrompt.Metadata.Commands;

namespace ZalriLio.SQLPrompt.CommonUI
{
	public sealed class CommonUIModule : NinjectModule
	{
		public override void Load()
		{
			// Injects a factory instead of an instance, so each call of the delegate resolves
			// IUpdaterPositioner from the kernel at that moment, not at construction.
			Bind<Func<IUpdaterPositioner>>().ToMethod(context => () => context.Kernel.Get<IUpdaterPositioner>());
			Bind<IInteractionService>().To<InteractionService>().InSingletonScope();
			Bind<InvalidObjectsControl>().ToSelf().InSingletonScope();
			Bind<VersionChecker>().ToSelf().InSingletonScope();
			Bind<IBulkFormatProgressProvider>().To<BulkFormatProgressProvider>().InSingletonScope();
			Bind<TransparencyManager>().ToSelf().InSingletonScope();
			Bind<IOptionsFormFactory>().To<DefaultOptionsFormFactory>().InSingletonScope();
			Bind<ICommandSource>().To<CommonCommands>().InSingletonScope();
			// One LicensingWrapper singleton serves all four service types, so each of them is
			// backed by the same object.
			Bind<ILicensingUiController, ILicensingStatus, IAuthorizationInformation, LicensingWrapper>().To<LicensingWrapper>().InSingletonScope();
			Bind<IPluginServices>().To<PluginServices>().InSingletonScope();
			Bind<IEditorWindowController>().To<EditorWindowController>().InSingletonScope();
			Bind<IConnectionChangeController>().To<ConnectionChangeController>().InSingletonScope();
			Bind<IMenuChangeController>().To<MenuChangeController>().InSingletonScope();
			Bind<IWindowPositionService>().To<WindowPositionService>().InSingletonScope();
			Bind<ISynchronizeInvoke>().To<UIThreadInvoker>().InSingletonScope();
			Bind<IListOfIssuesProvider>().To<ListOfIssuesProvider>().InSingletonScope();
			// IssueDetailsProvider is bound to its own concrete type, so consumers request it by
			// class, not by an interface.
			Bind<IssueDetailsProvider>().To<IssueDetailsProvider>().InSingletonScope();
			Bind<IFindInvalidObjectsProvider>().To<FindInvalidObjectsProvider>().InSingletonScope();
			Bind<IWelcomeWindowProvider>().To<WelcomeWindowProvider>().InSingletonScope();

			// No scope is given from here on, so Ninject builds a new instance for every request.
			Bind<IConnectionStringProvider>().To<ConnectionStringProvider>();
			Bind<ICandidateStringQualifier>().To<CandidateStringQualifier>();
			Bind<IDependenciesAvailabilityChecker>().To<DependenciesAvailabilityChecker>();
			// Conditional bindings win over the unconditional one below. A plain
			// IDependenciesProvider request gets AsyncDependenciesProvider, which receives
			// DependenciesProvider, which in turn receives ErrorHandlingDependenciesProvider.
			// Changing a condition or a target breaks that chain.
			Bind<IDependenciesProvider>().To<ErrorHandlingDependenciesProvider>().WhenInjectedInto<DependenciesProvider>();
			Bind<IDependenciesProvider>().To<DependenciesProvider>().WhenInjectedInto<AsyncDependenciesProvider>();
			Bind<IDependenciesProvider>().To<AsyncDependenciesProvider>();
			Bind<IDependenciesRetriever>().To<DependenciesRetriever>();
			Bind<IDependencyTrackerLocator>().To<DependencyTrackerLocator>();
			Bind<IProcessRunner>().To<ProcessRunner>();
			Bind<IPathProvider>().To<PathProvider>();
			Bind<IMsiLocatorWrapper>().To<MsiLocatorWrapper>();
			Bind<ILicensedFeatureWarningChecker>().To<LicensedFeatureWarningChecker>();
		}
	}
}
