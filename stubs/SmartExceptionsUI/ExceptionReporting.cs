// Stands in for SmartExceptionsUI (the obfuscator's crash-reporting library, not served here):
// Report writes the exception to the trace and shows it in a message box; no report is sent.
using System;
using System.Diagnostics;
using System.Windows.Forms;

namespace SmartExceptionsUI
{
    public static class ExceptionReporting
    {
        public static void Report(Exception exception)
        {
            Trace.TraceError(exception.ToString());
            MessageBox.Show(exception.ToString(), "Unexpected error", MessageBoxButtons.OK, MessageBoxIcon.Error);
        }
    }
}
