using System;
using System.IO;
using System.Reflection;
using System.Threading;
using ZalriLio.SQLSourceControl.Engine.Utils.ErrorReporting;
using ZalriLio.SQLSourceControl.Logging;

namespace ZalriLio.SQLSourceControl.Engine.Utils.DependencyResolution
{
    /// <summary>
    /// What the add-in sets up once in the host's application domain before its engine loads: the
    /// background error reporter, the loading of its own assemblies from its install folder, and the
    /// reporting of exceptions nobody caught (written from the callers: the compare link and the
    /// studio start-up).
    /// </summary>
    public sealed class AppDomainWideSetup
    {
        private static readonly ILogger s_Logger = LogManager.GetLogger(typeof(AppDomainWideSetup));

        private readonly string m_ProductName;
        private readonly Func<AssemblyName, bool> m_IsOwnAssembly;

        private AppDomainWideSetup(string productName, IBackgroundErrorReporter backgroundErrorReporter, Func<AssemblyName, bool> isOwnAssembly)
        {
            m_ProductName = productName;
            BackgroundErrorReporter = backgroundErrorReporter;
            m_IsOwnAssembly = isOwnAssembly;
        }

        public IBackgroundErrorReporter BackgroundErrorReporter { get; }

        public static AppDomainWideSetup Create(string productName,
                                                Func<ILogger, IBackgroundErrorReporter> createBackgroundErrorReporter,
                                                Func<AssemblyName, bool> isOwnAssembly)
        {
            return new AppDomainWideSetup(productName, createBackgroundErrorReporter(s_Logger), isOwnAssembly);
        }

        /// <summary>
        /// The host looks for assemblies in its own folders; one of the product's that it can't find
        /// is loaded from the install folder. Any other assembly is left to the host.
        /// </summary>
        public void SetupAssemblyRedirection(string installPath)
        {
            AppDomain.CurrentDomain.AssemblyResolve += (sender, args) =>
            {
                var assemblyName = new AssemblyName(args.Name);
                if (!m_IsOwnAssembly(assemblyName))
                    return null;

                var path = Path.Combine(installPath, assemblyName.Name + ".dll");
                if (!File.Exists(path))
                    return null;

                s_Logger.Debug("Loading {0} for {1} from {2}", assemblyName.Name, m_ProductName, path);
                return Assembly.LoadFrom(path);
            };
        }

        /// <summary>
        /// Exceptions that reach the top of any thread of the domain go to the background error
        /// reporter's handlers.
        /// </summary>
        public void SetupErrorReporting()
        {
            AppDomain.CurrentDomain.UnhandledException += (sender, args) =>
            {
                if (args.ExceptionObject is Exception exception)
                    BackgroundErrorReporter.ReportError(exception);
            };
        }

        public void OnApplicationThreadException(object sender, ThreadExceptionEventArgs e)
        {
            BackgroundErrorReporter.ReportError(e.Exception);
        }
    }
}
