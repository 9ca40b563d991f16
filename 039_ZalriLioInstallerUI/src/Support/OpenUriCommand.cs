/*
 * Turns opening a fixed URI into a command: executing it passes the URI string to Process.Start,
 * and the command parameter is ignored.
 */
using System;
using System.Diagnostics;
using ZalriLio.Honeycomb.Wpf;
using ZalriLio.Installer.Logging;

namespace ZalriLio.Installer.UI.Support
{
    class OpenUriCommand : RelayCommand
    {
        private static readonly ILog s_Log = LogManager.GetLogger("OpenUriCommand");

        public OpenUriCommand(Uri uri)
            : base(o =>
            {
                OpenUri(uri);
                return;
            })
        {
        }

        public static void OpenUri(Uri uri)
        {
            // A failure to start is logged together with the URI and is not rethrown to the
            // caller.
            try
            {
                Process.Start(uri.ToString());
            }
            catch (Exception ex)
            {
                s_Log.Error(string.Format("Could not open URI {0}", uri), ex);
            }
        }
    }
}
