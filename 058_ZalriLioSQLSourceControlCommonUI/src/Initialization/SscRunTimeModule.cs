/*
 * Completes the shared module's registrations for the running add-in. It calls base.Load, then
 * fixes the generic choices — ViewController, LicensedSocSsmsEvents, DatabaseViewController — plus
 * the main pane control. It then adds licensing, tab, toast, Object Explorer and setup bindings.
 * ILicenseProvider resolves through a chain of contextual bindings: CachingLicenseProvider
 * receives ErrorHandlingLicenseProvider, which receives LicenseProvider.
 */
using System.Collections.Generic;
using ZalriLio.SQLSourceControl.Engine.Utils.Task;
using ZalriLio.SQLSourceControl.CommonUI.Controls;
using ZalriLio.SQLSourceControl.CommonUI.Licensing;
using ZalriLio.SQLSourceControl.CommonUI.Menus;
using ZalriLio.SQLSourceControl.CommonUI.Menus.Commands;
using ZalriLio.SQLSourceControl.CommonUI.Notifications;
using ZalriLio.SQLSourceControl.CommonUI.Ssms;
using ZalriLio.SQLSourceControl.CommonUI.Tabs;
using ZalriLio.SQLSourceControl.CommonUI.Web.TaskControllers;
using ZalriLio.SQLSourceControl.UI.Services;
using ZalriLio.SQLSourceControl.UI.Services.Licensing;
using ZalriLio.SQLSourceControl.UI.Services.Models;

namespace ZalriLio.SQLSourceControl.CommonUI.Initialization
{
    // ReSharper disable once UnusedMember.Global
    internal sealed class SscRunTimeModule : SscMainModule
    {
        public override void Load()
        {
            // Must come first: the shared bindings leave IViewController, ISsmsEvents and
            // IDatabaseViewController unbound, and the helper calls below fill them in.
            base.Load();

            BindViewController<ViewController>();
            BindSsmsEvents<LicensedSocSsmsEvents>();
            BindDatabaseViewController<DatabaseViewController>();
            // Any request for the abstract PaneControlBase resolves to one shared
            // LicensedMainPaneControl.
            Bind<PaneControlBase>().To<LicensedMainPaneControl>().InSingletonScope();

            BindLicensingClasses();

            Bind<HyperlinkParser>().ToSelf();
            Bind<TabButtonStyler>().ToSelf();
            // TabSelector is bound twice. Requesting the concrete class gives a new transient
            // instance, while ITabSelector gives a singleton, so the two are different objects.
            Bind<TabSelector>().ToSelf();
            Bind<ITabSelector>().To<TabSelector>().InSingletonScope();

            Bind<IToastController>().To<ToastController>().InSingletonScope();
            Bind<IToastControlFactory>().To<ToastControlFactory>().InSingletonScope();
            
            Bind<IObjectExplorerEvents>().To<ObjectExplorerEvents>().InSingletonScope();

            Bind<IObjectExplorerMenuCommandProvider>().To<ObjectExplorerMenuCommandProvider>().InSingletonScope();
            
            Bind<ISetupTaskController>().To<SetupTaskController>();
            
            BindUiServices();
        }

        void BindLicensingClasses()
        {
            Bind<LicenseChecker>().ToSelf().InSingletonScope();
            // Built by the LicensingClientGuiProvider, which is itself bound transient below;
            // singleton scope means the provider creates the GUI client once.
            Bind<ZalriLio.Client.ActivationPluginShim.ILicensingClientGui>().ToProvider<LicensingClientGuiProvider>().InSingletonScope();
            Bind<ILicensingClientProxy>().To<LicensingClientProxy>().InSingletonScope();
            Bind<LicensingClientGuiProvider>().ToSelf();
            Bind<ICachingLicenseProvider>().To<CachingLicenseProvider>();
            Bind<CachingLicenseProvider>().ToSelf();
            Bind<ILicenseProvider>().To<CachingLicenseProvider>();
            // WhenInjectedInto limits these bindings to that consumer's constructor. Everywhere
            // else, the unconditional binding to CachingLicenseProvider applies.
            Bind<ILicenseProvider>().To<ErrorHandlingLicenseProvider>().WhenInjectedInto<CachingLicenseProvider>();
            Bind<ILicenseProvider>().To<LicenseProvider>().WhenInjectedInto<ErrorHandlingLicenseProvider>();
            Bind<LicenseProvider>().ToSelf();
            Bind<ILicenseStateTracker>().To<LicenseStateTracker>();
            Bind<LicenseStateTracker>().ToSelf();
            Bind<LicenseUpdatedExternallyHandler>().ToSelf();
            Bind<ILicenseManager>().To<LicenseManager>();
            Bind<LicenseChangedHandler>().ToSelf();
            // Wherever an IEqualityComparer<LicenseInfo> is injected, LicenseInfoEqualityComparer
            // decides whether two licenses match.
            Bind<IEqualityComparer<LicenseInfo>>().To<LicenseInfoEqualityComparer>();
            Bind<ITimeBasedInterval>().To<TimeBasedInterval>();
        }

        void BindUiServices()
        {
            Bind<IProcessService>().To<ProcessService>();
        }
    }
}
