/*
 * Starts the WinForms UI and keeps it running. It names the calling thread, sets visual styles and
 * binds a usage reporter and the usage session into ObjectFactory. It then hooks both
 * unhandled-exception events, shows a splash screen while the main form's handle is created and
 * the application service starts, and runs the message loop. The logger and service sit in static
 * fields so that the exception handlers and the code after Application.Run can reach them.
 */
using System;
using System.Threading;
using System.Windows.Forms;
using FurHelper;
using ZalriLio.Compare.CommonUI.Interfaces.ApplicationService;
using ZalriLio.Compare.CommonUI.Shared;
using ZalriLio.Compare.CommonUI.Shared.Infrastructure.DependencyInjection;
using ZalriLio.Compare.CommonUI.Shared.LoggingService;
using ZalriLio.SqlServer.SharedGUI.Forms.MainForm;
using ZalriLio.SqlServer.SharedGUI.Services;
using ZalriLio.Usage.Client;
using DevExUserLookAndFeel = DevExpress.LookAndFeel.UserLookAndFeel;
using SplashScreen = ZalriLio.Shared.Controls.UI.SplashScreen;
using System.Reflection;
using ZalriLio.Honeycomb.Winforms;
using SmartExceptionsUI;

namespace ZalriLio.SqlServer.SharedGUI
{
    public static class StartUp
    {
        static ILogger s_Logger;
        static MainForm s_MainForm;
        static IApplicationService s_ApplicationService;
        static IApplicationConfiguration s_ApplicationConfiguration;

        public static void Start(ILogger logger, IUsageSession usageSession, IUserIdProvider idProvider, string usageProductId, Action afterWinformsStarts = null)
        {
            // The name shows up in the domain exception handler's log message when that handler
            // runs on this thread.
            Thread.CurrentThread.Name = "UI thread";
            s_Logger = logger;

            // SetCompatibleTextRenderingDefault throws if any window has already been created, so
            // these calls must come before the splash screen and the main form.
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);

            // Binding to a constant makes every later ObjectFactory.Get<IFur> return this same
            // reporter that Fur.Instance holds.
            Fur.Instance = new AppInsightsUsageReporter(usageSession, idProvider.NonIdentifyingUserId, usageProductId);
            ObjectFactory.Bind<IFur>().ToConstant(Fur.Instance);
            ObjectFactory.Bind<IUsageSession>().ToConstant(usageSession);

            // The callback runs after the usage bindings but before the exception handlers are
            // attached and before the services are resolved.
            afterWinformsStarts?.Invoke();

            AppDomain.CurrentDomain.UnhandledException += CurrentDomain_UnhandledException;
            Application.ThreadException += Application_ThreadException;

            s_ApplicationService = ObjectFactory.Get<IApplicationService>();
            s_ApplicationConfiguration = ObjectFactory.Get<IApplicationConfiguration>();
            var splashScreen = SplashScreen.ShowSplashScreen(s_ApplicationConfiguration.Splash, s_ApplicationConfiguration.Icon, Assembly.GetEntryAssembly());
            s_MainForm = new MainForm();
            // Reading Handle forces the form's window to be created now, while the splash screen
            // is still visible; the GetType result is discarded.
            s_MainForm.Handle.GetType();

            DevExUserLookAndFeel.Default.UseWindowsXPTheme = true;
            DevExUserLookAndFeel.Default.Style = DevExpress.LookAndFeel.LookAndFeelStyle.Flat;
            s_ApplicationService = ObjectFactory.Get<IApplicationService>();
            s_ApplicationService.Start();

            splashScreen.Dispose();
            splashScreen.Hide();

            // this handles scrolling on Devex components in the tab order
            Application.AddMessageFilter(new MouseWheelFilter());

            // This blocks until the main form closes, and the service is disposed only if the loop
            // returns normally.
            Application.Run(s_MainForm);
            s_ApplicationService.Dispose();
        }

        private static void Application_ThreadException(object sender, ThreadExceptionEventArgs e)
        {
            // This event covers exceptions on the UI message loop; once logged and reported, the
            // loop carries on.
            s_Logger.Fatal("Exception in main thread", e.Exception);
            ExceptionReporting.Report(e.Exception);
        }

        private static void CurrentDomain_UnhandledException(object sender, UnhandledExceptionEventArgs e)
        {
            // This can run on any thread, and ExceptionObject need not be an Exception, in which
            // case the log gets null and no report is sent.
            s_Logger.Fatal($"Exception in thread {Thread.CurrentThread.ManagedThreadId} '{Thread.CurrentThread.Name}'", e.ExceptionObject as Exception);
            if (e.ExceptionObject is Exception exception)
                ExceptionReporting.Report(exception);
        }
    }
}
