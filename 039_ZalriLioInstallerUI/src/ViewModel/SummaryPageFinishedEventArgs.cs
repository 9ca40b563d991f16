using System;
using System.Collections.Generic;

namespace ZalriLio.Installer.UI.ViewModel
{
    /// <summary>
    /// Finish on the summary page: the installed programs the user chose to start.
    /// </summary>
    public class SummaryPageFinishedEventArgs : EventArgs
    {
        public SummaryPageFinishedEventArgs(IEnumerable<PostInstallLaunch> postInstallActions)
        {
            PostInstallActions = postInstallActions;
        }

        public IEnumerable<PostInstallLaunch> PostInstallActions { get; }
    }

    /// <summary>
    /// One program to start after the install: which product, where it went, and the file.
    /// </summary>
    public class PostInstallLaunch
    {
        public string ProductName { get; set; }

        public string InstallLocation { get; set; }

        public string FileToBeExecuted { get; set; }
    }
}
