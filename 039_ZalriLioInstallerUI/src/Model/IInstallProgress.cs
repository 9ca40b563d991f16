/*
 * Source of install progress events, with a Cancel request.
 */
using System;

namespace ZalriLio.Installer.UI.Model
{
    public interface IInstallProgress
    {
        event EventHandler<InstallProgressEventArgs> InstallProgress;
        void Cancel();
    }
}
