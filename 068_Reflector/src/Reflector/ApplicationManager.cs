/*
 * Starts the desktop application and wraps an inner application manager. Main attaches an
 * unhandled-exception handler and checks for full trust. It then queues a WPF resource merge on a
 * shared thread pool and handles the activation and deactivation switches, which can end the
 * process. After that it initialises logging, hooks assembly resolution, runs a manager and
 * disposes the pool. Instances pass Run, GetService and Dispose to the inner manager built in
 * their constructor, while the pool is one lazily created static guarded by a lock.
 */
namespace Reflector
{
    using global::Reflector;
    using global::Reflector.Application;
    using global::Reflector.Application.Licensing;
    using global::Reflector.Application.Logging;
    using global::ReflectorCustomDialog.ExceptionReporting;
    using global::ZalriLio.Shared.Utils.Threading;
    using global::PlatformDetection;
    using System;
    using System.IO;
    using System.Reflection;
    using System.Security;
    using System.Security.Permissions;
    using System.Windows.Forms;

    public class ApplicationManager : IServiceProvider, IDisposable
    {
        /// <summary>
        /// Created on first read of the ThreadPool property and disposed at the end of a normal
        /// Main run.
        /// </summary>
        private static ConfigurableThreadPool s_ThreadPool = null;
        /// <summary>
        /// Ensures only one pool is created when several threads read ThreadPool at once.
        /// </summary>
        private static readonly object s_Lock = new object();
        private InternalApplicationManager m_InternalApplicationManager;

        /// <summary>
        /// Same as passing embedded as false.
        /// </summary>
        public ApplicationManager(IWindowManager windowManager)
        {
            this.CreateInstance(windowManager, false);
        }

        public ApplicationManager(IWindowManager windowManager, bool embedded)
        {
            this.CreateInstance(windowManager, embedded);
        }

        /// <summary>
        /// Deactivation wins when both switches are given. Either success prints the edition and
        /// exits with code 0. A ProductActivationException prints its message and exits with -1.
        /// With neither switch the method returns and startup continues.
        /// </summary>
        private static void HandleCommandLineActivateDeactivate()
        {
            bool exitAfterHandlingRegistration = false;
            try
            {
                if (CommandLineHelper.HasArgument("/deactivate"))
                {
                    TheBouncer.CommandLineDeactivate();
                    Console.WriteLine(String.Format("Reflector Pro has been successfully deactivated.\r\n\r\nEdition: {0}", TheBouncer.EditionString));
                    exitAfterHandlingRegistration = true;
                }
                else if (CommandLineHelper.HasArgument("/activate"))
                {
                    // The presence of /activateOffline selects the offline path, and the value
                    // given after /activate is passed through.
                    TheBouncer.CommandLineActivate(CommandLineHelper.HasArgument("/activateOffline"), CommandLineHelper.GetArgument("/activate"));
                    Console.WriteLine(String.Format("Reflector Pro has been successfully activated.\r\n\r\nEdition: {0}", TheBouncer.EditionString));
                    exitAfterHandlingRegistration = true;
                }
            }
            catch(ProductActivationException ex)
            {
                Console.WriteLine(ex.Message);
                Environment.ExitCode = -1;
            }

            // Also exits when an earlier step already set a non-zero exit code, even with no
            // switch handled.
            if(exitAfterHandlingRegistration || Environment.ExitCode != 0)
            {
                if(Environment.ExitCode == 0)
                    Console.WriteLine("Reflector activation succeeded" );
                Environment.Exit(Environment.ExitCode);
            }
        }

        private void CreateInstance(IWindowManager windowManager, bool hosted)
        {
            this.m_InternalApplicationManager = new InternalApplicationManager(windowManager, hosted);
        }

        /// <summary>
        /// Demanding an unrestricted permission set throws SecurityException if any caller lacks a
        /// permission, which here means false.
        /// </summary>
        private static bool IsFullTrust()
        {
            try
            {
                new PermissionSet(PermissionState.Unrestricted).Demand();
            }
            catch(SecurityException)
            {
                return false;
            }

            return true;
        }

        private static void MergeWpfApplicationResources()
        {
            // Queued so Main continues without waiting for the merge; this is also the first use
            // that creates the pool.
            ThreadPool.BeginInvoke(new MethodInvoker(WpfInitialisationHelper.EnsureMergeWpfApplicationResources));
        }

        [STAThread]
        private static void Main()
        {
            FileNotFoundException exception = null;
            ApplicationManager manager = null;
            try
            {
                // When attaching the handler fails, Main ends before any other startup work.
                if (!ReflectorUnhandledExceptionHandler.AttachApp())
                {
                    return;
                }
                if (IsFullTrust())
                {
                    MergeWpfApplicationResources();
                    // Runs after the merge is queued and may terminate the process before logging
                    // or the UI start.
                    HandleCommandLineActivateDeactivate();

                    try
                    {
                        LogService.GetLogService().InitialiseLogging("notused", "");
                    }
                    catch (FileNotFoundException ex)
                    {
                        exception = ex;
                        MessageBox.Show(String.Format("{0}\r\n\r\nPlease install log4net (http://logging.apache.org/log4net/)", exception.Message));
                        return;
                    }
                    // Hooked before the manager is built so assemblies requested while it loads
                    // add-ins can be resolved.
                    AppDomain.CurrentDomain.AssemblyResolve += new ResolveEventHandler(Reflector5AddinSupportAssemblyResolver.ResolveAssembly);
                    // The using block disposes the manager even when Run throws.
                    using (manager = new ApplicationManager(null))
                    {
                        manager.Run();
                    }
                    // Reached only when Run returns normally, so an exception skips disposing the
                    // pool.
                    ThreadPool.Dispose();
                }
                else
                {
                    MessageBox.Show("Reflector installation is corrupt. Please re-install.", Assembly.GetExecutingAssembly().Location, MessageBoxButtons.OK, MessageBoxIcon.Hand);
                }
            }
            catch (Exception exception2)
            {
                // Passes the logging exception and the manager as context, and either may still be
                // null.
                global::SmartAssembly.SmartExceptionsCore.UnhandledExceptionHandler.Handle(exception2, new object[] { exception, manager });
            }
        }

        public void Dispose()
        {
            this.Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Only the disposing path does work, since the class declares no finalizer.
        /// </summary>
        public virtual void Dispose(bool disposing)
        {
            if (disposing)
            {
                InternalApplicationManager manager = this.m_InternalApplicationManager;
                if (manager != null)
                {
                    manager.Dispose();
                }
            }
        }

        public object GetService(Type serviceType)
        {
            // Unlike Run, this has no null check and relies on the constructor having set the
            // inner manager.
            return this.m_InternalApplicationManager.GetService(serviceType);
        }

        public void Run()
        {
            if (this.m_InternalApplicationManager != null)
            {
                this.m_InternalApplicationManager.Run();
            }
        }

        public static ConfigurableThreadPool ThreadPool
        {
            get
            {
                lock (s_Lock)
                {
                    if (s_ThreadPool == null)
                    {
                        // Thread count is one more than the registry entry count, so a count of 3
                        // gives 4 threads, all at below-normal priority.
                        s_ThreadPool = new ConfigurableThreadPool(PlatformFlags.RegistryEntryCount() + 1, System.Threading.ThreadPriority.BelowNormal, false);
                        s_ThreadPool.ShrinkThreadPoolByUsingMultipleThreadPools = false;
                    }
                    return s_ThreadPool;
                }
            }
        }
    }
}
