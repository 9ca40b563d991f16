/*
 * Builds the kernel configuration for the disabled product: it loads SscMainModule's bindings,
 * then binds the view controllers, SSMS events, license tracking and Object Explorer services to
 * their Disabled implementations, with the pane control chosen by the type argument.
 */
using ZalriLio.SQLSourceControl.CommonUI.Controls;
using ZalriLio.SQLSourceControl.CommonUI.Disabled;
using ZalriLio.SQLSourceControl.CommonUI.Licensing;
using ZalriLio.SQLSourceControl.CommonUI.Menus;
using ZalriLio.SQLSourceControl.CommonUI.Ssms;
using ZalriLio.SQLSourceControl.CommonUI.Ssms.ObjectExplorer;
using ZalriLio.SQLSourceControl.Engine.Interfaces.Ssms.ObjectExplorer;

namespace ZalriLio.SQLSourceControl.CommonUI.Initialization
{
    class SscDisabledModule<TPaneControlBase> : SscMainModule
        where TPaneControlBase : PaneControlBase
    {
        public override void Load()
        {
            // The base module is loaded first; the Bind helper calls below come from it.
            base.Load();

            BindViewController<DisabledViewController>();
            BindSsmsEvents<DisabledSsmsEvents>();
            BindDatabaseViewController<DisabledDatabaseViewController>();

            // No scope is set, so each request for PaneControlBase creates a new TPaneControlBase.
            Bind<PaneControlBase>()
                .To<TPaneControlBase>();

            Bind<ILicenseStateTracker>()
                .To<DisabledLicenseStateTracker>()
                .InSingletonScope();

            Bind<IObjectExplorerEvents>()
                .To<DisabledObjectExplorerEvents>()
                .InSingletonScope();

            Bind<IObjectExplorerStateService>()
                .To<DisabledStateService>()
                .InSingletonScope();

            Bind<IObjectExplorerMenuCommandProvider>()
                .To<DisabledObjectExplorerMenuCommandProvider>()
                .InSingletonScope();

        }

    }
}
