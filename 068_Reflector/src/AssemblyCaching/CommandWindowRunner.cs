/*
 * Runs a Visual Studio command through DTE and returns the text it printed to the command window,
 * then puts the IDE's window state back. RunCommandAndCapture clears the command window before and
 * after the run, so the captured text holds only that command's output. Its finally block restores
 * UI suppression, the visibility of one named window and the previously active window.
 */
using System;
using App.Resources;
using EnvDTE;
using EnvDTE80;

namespace AssemblyCaching
{
    internal class CommandWindowRunner
    {
        private readonly DTE2 dte;

        public CommandWindowRunner(DTE2 dte)
        {
            this.dte = dte;
        }

        public string RunCommandAndCapture(string commandName, string commandArgs)
        {
            string str = null;
            Window window1 = null;
            Window window2 = null;
            // Records whether the named window was already visible, so the finally block hides it
            // only if it was hidden before this call.
            bool flag = false;
            try
            {
                // Only an ObjectDisposedException is absorbed here, which leaves str null; any
                // other exception propagates once the finally block has run.
                try
                {
                    dte.SuppressUI = true;
                    window1 = dte.ActiveWindow;
                    window2 = dte.Windows.Item(StringTable2.ReadFragment57656Len76());
                    flag = window2.Visible;
                    try
                    {
                        // A failure of this preparatory command is ignored and the capture still
                        // goes ahead.
                        dte.ExecuteCommand((string)StringTable2.ReadFragment56704Len6(), "");
                    }
                    catch
                    {
                    }
                    CommandWindow commandWindow = dte.ToolWindows.CommandWindow;
                    TextSelection textSelection = commandWindow.TextDocument.Selection;
                    commandWindow.Clear();
                    dte.ExecuteCommand(commandName, commandArgs);
                    textSelection.SelectAll();
                    str = textSelection.Text;
                    commandWindow.Clear();
                }
                catch (ObjectDisposedException)
                {
                }
            }
            finally
            {
                // Restoration errors are swallowed so they cannot replace the captured text or an
                // exception already in flight.
                try
                {
                    dte.SuppressUI = false;
                    if (!flag && window2 != null)
                        window2.Visible = false;
                    if (window1 != null)
                        window1.Activate();
                }
                catch (Exception)
                {
                }
            }
            return str;
        }
    }
}
