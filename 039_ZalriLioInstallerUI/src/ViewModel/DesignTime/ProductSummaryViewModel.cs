/*
 * Builds a summary page for the designer with one kind of each install outcome: two successes with
 * a post-install launch, one failure with a message and one not attempted. Each product gets a
 * provider that returns a fixed result. Every action is started before being exposed as Installs.
 */
using System.Collections.Generic;
using System.Linq;
using ZalriLio.Installer.Model;
using ZalriLio.Installer.Model.Actions;
using ZalriLio.Installer.Model.Interfaces;
using ZalriLio.Installer.Model.Interfaces.Actions;
using ZalriLio.Installer.Model.Product;

namespace ZalriLio.Installer.UI.ViewModel.DesignTime
{
    internal class SummaryViewModel : global::ZalriLio.Installer.UI.ViewModel.SummaryViewModel
    {
        public SummaryViewModel()
        {
            // Every sample product gets a fresh Guid identifier, version 3.0.0 and the same
            // placeholder vendor URI.
            var installed = new List<string> { "SQL Compare", "SQL Prompt" }.Select(x =>
                new InstallAction(
                    new AvailableProduct(new GuidProductIdentifier(System.Guid.NewGuid()), x, new System.Version(3, 0, 0), string.Empty, new System.Uri("http://vendor.example"), new DesignTimeInstallationProvider(new InstallResultSuccess()), null, postInstallAction:new PostInstallAction() {FileToBeExecuted = "file", LaunchByDefault = true  }), false));
            var failed = new List<string> { "SQL Backup" }.Select(x =>
                new InstallAction(
                    new AvailableProduct(new GuidProductIdentifier(System.Guid.NewGuid()), x, new System.Version(3, 0, 0), string.Empty, new System.Uri("http://vendor.example"), new DesignTimeInstallationProvider(new InstallResultFailed("Something went wrong")), null, postInstallAction:null), false));
            var notAttempted = new List<string> { "DLM Automation" }.Select(x =>
                new InstallAction(
                    new AvailableProduct(new GuidProductIdentifier(System.Guid.NewGuid()), x, new System.Version(3, 0, 0), string.Empty, new System.Uri("http://vendor.example"), new DesignTimeInstallationProvider(new InstallResultNotAttempted()), null, postInstallAction:null), false));

            // ToArray runs the lazy Select queries once. Without it, enumerating Installs later
            // would build new actions that were never started.
            var installs = installed.Concat(failed).Concat(notAttempted).ToArray();
            foreach (var action in installs)
            {
                action.Start();
            }
            Installs = installs;
        }
    }

    /// <summary>
    /// Install returns the result given to the constructor and ignores the progress callback and
    /// options. Cancelling does nothing.
    /// </summary>
    class DesignTimeInstallationProvider : IInstallationProvider
    {
        private readonly IInstallResult m_InstallResult;

        public DesignTimeInstallationProvider(IInstallResult installResult)
        {
            m_InstallResult = installResult;
        }

        public IInstallResult Install(System.Action<UpdateProgressEventArgs> updateProgress, IInstallOptions options = null)
        {
            return m_InstallResult;
        }

        public void CancelInstall()
        {
        }
    }
}
