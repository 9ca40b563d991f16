/*
 * Runs an installation, reports progress through the callback and returns a result; options may be
 * omitted, and CancelInstall requests a stop.
 */
using System;
using ZalriLio.Installer.Model.Interfaces.Actions;

namespace ZalriLio.Installer.Model.Interfaces
{
    public interface IInstallationProvider
    {
        IInstallResult Install(Action<UpdateProgressEventArgs> updateProgress, IInstallOptions options = null);
        void CancelInstall();
    }
}
