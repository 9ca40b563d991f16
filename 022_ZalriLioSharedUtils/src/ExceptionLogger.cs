using System;
using System.Diagnostics;

namespace ZalriLio.Shared.Utils
{
    /// <summary>
    /// Records exceptions that no one handled, on the trace listeners.
    /// </summary>
    public static class ExceptionLogger
    {
        public static void Log(Exception exception)
        {
            if (exception != null)
            {
                Trace.WriteLine(exception.ToString(), "Exception");
            }
        }
    }
}
