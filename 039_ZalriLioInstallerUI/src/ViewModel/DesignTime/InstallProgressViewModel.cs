/*
 * Shows the progress page partway through an install for the designer: fixed status texts, three
 * installs and progress 50, fed by a stub progress source.
 */
using System;
using ZalriLio.Installer.UI.Model;

namespace ZalriLio.Installer.UI.ViewModel.DesignTime
{
    internal class InstallProgressViewModel : global::ZalriLio.Installer.UI.ViewModel.InstallProgressViewModel
    {
        public InstallProgressViewModel()
            : base(new InstallProgressStub(), hasTrialProducts: false)
        {
            InstallCount = 3;
            StatusMessage = "Downloading product installers...";
            StatusDetail = "Downloading SQL Compare";
            StatusSubDetail = "Insert more detail here";
            Progress = 50;
        }

        /// <summary>
        /// Never raises InstallProgress and ignores Cancel, so the values set above stay unchanged.
        /// </summary>
        private class InstallProgressStub : IInstallProgress
        {
            public event EventHandler<InstallProgressEventArgs> InstallProgress;
            public void Cancel()
            {
                // Do nothing.
            }
        }
    }
}
