// Stands in for the exception reporting the assembly browser attaches at start-up (an outside
// error-report dialog and upload service): here an unhandled exception is written to the
// standard error stream; nothing is sent anywhere.
using System;

namespace ReflectorCustomDialog.ExceptionReporting
{
    public static class ReflectorUnhandledExceptionHandler
    {
        private static bool attached;

        /// <summary>
        /// Attaches the handler to the current application domain once; true when it is attached.
        /// </summary>
        public static bool AttachApp()
        {
            if (!attached)
            {
                AppDomain.CurrentDomain.UnhandledException += OnUnhandledException;
                attached = true;
            }
            return attached;
        }

        private static void OnUnhandledException(object sender, UnhandledExceptionEventArgs e)
        {
            Console.Error.WriteLine("Unhandled exception: {0}", e.ExceptionObject);
        }
    }
}
