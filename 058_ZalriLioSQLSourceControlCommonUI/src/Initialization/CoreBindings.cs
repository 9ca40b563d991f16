/*
 * Registers the core UI services on a Ninject binding root: options loaded from app-data settings,
 * a delayed invoker, the event aggregator, link routing, help and error reporting. The caller
 * supplies the exception reporter type as a generic argument. Most shared services use singleton
 * scope, while the visibility saver, the error-report wrapper and the strategy factory are created
 * per request.
 */
using System.Diagnostics.CodeAnalysis;
using ZalriLio.SQLSourceControl.CommonUI.ErrorHandling;
using ZalriLio.SQLSourceControl.CommonUI.Events;
using ZalriLio.SQLSourceControl.Engine.Utils;
using ZalriLio.SQLSourceControl.Engine.Utils.OptionsHandling;
using ZalriLio.SQLSourceControl.UI.Services.Models;
using Ninject.Syntax;
using ZalriLio.Shared.Controls.Help;
using ZalriLio.SQLSourceControl.CommonUI.Controls.EmbeddedProgressPanel;
using ZalriLio.SQLSourceControl.ProductInformation;
using NinjectExtensions = ZalriLio.SQLSourceControl.Engine.Utils.NinjectExtensions;

namespace ZalriLio.SQLSourceControl.CommonUI.Initialization
{
    internal static class CoreBindings
    {
        public static void LoadCore<TExceptionReporter>(IBindingRoot root)
            where TExceptionReporter : IExceptionReporter
        {
            // One binding serves both IUIOptions and UIOptions, so with singleton scope either
            // request returns the same object, loaded on first resolution.
            root.Bind<IUIOptions, UIOptions>().ToMethod(ctx => Engine.Utils.OptionsHandling.Options.Load<UIOptions>(NinjectExtensions.ServiceLocator.Get<IAppDataSettings>())).InSingletonScope();

            root.Bind<MainWindowVisibilitySaver>().ToSelf();

            root.Bind<IDelayedInvoker>().To<DelayedInvoker>().InSingletonScope();

            root.Bind<IEventAggregator>().To<EventAggregator>().InSingletonScope();
            root.Bind<LinkActionRouter>().ToSelf().InSingletonScope();

            root.Bind<HelpSystem>().To<SharedControlsHelpSystem>().InSingletonScope();

            root.Bind<IWithErrorsReported>().To<SaErrorReporter>();
            root.Bind<IExceptionReporter>().To<TExceptionReporter>().InSingletonScope();
            root.Bind<ExceptionReportingStrategyFactory>().ToSelf();
        }
    }
}
