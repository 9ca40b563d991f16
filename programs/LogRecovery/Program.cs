using System;
using System.Runtime.CompilerServices;
using System.Windows.Forms;

[assembly: InternalsVisibleTo("Backend.Tests")]

namespace LogRecovery
{
    /// <summary>
    /// The program's start (in no file: written for this build): the main window, given an
    /// entries file to open when one is named.
    /// </summary>
    internal static class Program
    {
        [STAThread]
        private static void Main(string[] args)
        {
            Application.EnableVisualStyles();
            Application.ThreadException += delegate(object sender, System.Threading.ThreadExceptionEventArgs e) { ZalriLio.LogRescue.UI.RescueUtilities.ShowError(e.Exception); };
            Application.Run(new MainWindow(args.Length > 0 ? args[0] : null));
        }
    }
}
