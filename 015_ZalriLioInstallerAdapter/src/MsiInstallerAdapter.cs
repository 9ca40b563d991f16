/*
 * Runs a Windows Installer package. Install builds a property string from configured and user
 * options, moves the folder holding the MSI to a per-hash download location, and drives
 * MSIInstaller with an MsiUiHandler that feeds an MsiProgressReporter and collects error messages.
 * The return code maps to success, success needing a reboot, user cancellation or failure. The
 * moved folder is deleted only after plain success, when options ask for it. Moves are recorded in
 * a process-wide static map, so later adapters for the same source folder reuse the moved copy.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Text;
using ZalriLio.Installer.Logging;
using ZalriLio.Installer.Model.Actions;
using ZalriLio.Installer.Model.Interfaces;
using ZalriLio.Installer.Model.Interfaces.Actions;
using ZalriLio.Installer.Model.Interfaces.Product;
using ZalriLio.InstallerEngine;
using ZalriLio.InstallerEngine.Msi;
using Directory = ZalriLio.Installer.LongFileName.Directory;

namespace ZalriLio.Installer.Adapter
{
    public class MsiInstallerAdapter : IInstallationProvider
    {
        static readonly ILog s_Log = LogManager.GetLogger("MsiInstallerAdapter");
        readonly IDictionary<string, string> m_AdditionalProperties;
        readonly bool m_ExtractOnly;
        readonly Guid m_msiHashGuid;
        readonly string m_MsiName;
        readonly IDictionary<string, string> m_MsiParameters;
        readonly bool m_QuietMode;
        /// <summary>
        /// Set by CancelInstall; Install checks it only once, after the installer folder has
        /// already been moved.
        /// </summary>
        bool m_Cancel;
        
        // Source installer directories mapped to the location they were moved to
        private static readonly IDictionary<string, string> s_AlreadyMovedToProgramData =
            new Dictionary<string, string>();

        public MsiInstallerAdapter
            (
                string msiName, Guid msiHashGuid, IDictionary<string, string> additionalProperties,
                bool extractOnly,
                IDictionary<string, string> msiParameters, bool quietMode
            )
        {
            m_MsiName = msiName;
            m_msiHashGuid = msiHashGuid;
            m_AdditionalProperties = additionalProperties;
            m_ExtractOnly = extractOnly;
            m_MsiParameters = msiParameters;
            m_QuietMode = quietMode;
        }

        /// <summary>
        /// Optional; when unset, log messages name the product by its MSI name instead.
        /// </summary>
        public IAvailableProduct AvailableProduct { get; set; }

        public string AvailableProductName => AvailableProduct?.Name ?? m_MsiName;

        #region IInstallationProvider Members

        public IInstallResult Install(Action<UpdateProgressEventArgs> updateProgress, IInstallOptions options)
        {
            // A null options skips this permission check, the INSTALLDIR property, verbose logging
            // and removal of the installer.
            if (options != null && !PermissionValidator.UserHasPermission(options.InstallPath.Path))
            {
                return new InstallResultFailed(string.Format(
                    UserFacingStrings.InstallFailed_PermissionDenied,
                    options.InstallPath));
            };

            var parameters = GetMsiParameters(options);
            // The folder is moved before the cancel check below, so a cancellation requested
            // earlier still relocates the installer.
            var localMsiDir = CopyInstallerToDownloadedInstallers(m_MsiName);
            // For msiName "Pkgs\Foo.msi" the MSI log goes to "<base directory>\Foo.txt".
            var logPathWithoutExtension =
                Path.Combine(AppDomain.CurrentDomain.BaseDirectory, Path.GetFileNameWithoutExtension(m_MsiName));
            var progressReporter = new MsiProgressReporter(updateProgress);
            var msiErrorMessages = new List<string>();

            // Every error text the UI handler forwards is collected and attached to the generic
            // failure result below.
            progressReporter.MsiErrorOccurred += (x) => msiErrorMessages.Add(x);

            var msiUiHandler = new MsiUiHandler(progressReporter);

            // Links CancelInstall to the UI handler, so a running session sees the cancel on its
            // next message; each Install call adds one more handler to this event.
            Cancelled += (sender, e) => msiUiHandler.Cancel();

            if (m_Cancel)
                return new InstallResultAborted();

            var installLogPath = logPathWithoutExtension + ".txt";
            using (var installer = new MSIInstaller(msiUiHandler._OnExternalUI, installLogPath))
            {
                try
                {
                    s_Log.Info("Installing " + AvailableProductName + " " + m_MsiName);
                    s_Log.InfoFormat("--- start of MSI log ---");
                    if (options != null && options.VerboseLogEnabled)
                    {
                        installer.AddVerboseLoggingFile(LogFilename());
                    }
                    // The MSI runs from the moved folder, keeping only its file name from msiName.
                    var msiPath = Path.Combine(localMsiDir, Path.GetFileName(m_MsiName));
                    var returnCode = m_ExtractOnly
                        ? installer.ExtractOnlyInstall(msiPath, parameters)
                        : installer.Install(msiPath, parameters);

                    s_Log.InfoFormat("--- end of MSI log ---");
                    s_Log.Info("Finished " + AvailableProductName);

                    // Reboot results count as success but leave the downloaded installer in place.
                    if (new[] {MsiErrorCode.ERROR_SUCCESS_REBOOT_REQUIRED, MsiErrorCode.ERROR_SUCCESS_REBOOT_INITIATED}.Contains(
                        returnCode))
                    {
                        return new InstallResultSuccess(needsToReboot: true);
                    }

                    if (returnCode == MsiErrorCode.ERROR_SUCCESS)
                    {
                        RemoveInstaller(localMsiDir, options);
                        return new InstallResultSuccess();
                    }
                    if (returnCode == MsiErrorCode.ERROR_INSTALL_USEREXIT)
                    {
                        return new InstallResultFailed("The installation was cancelled.");
                    }
                    // Any other code becomes a failure carrying the code's description and the
                    // collected MSI error messages.
                    return new InstallResultFailed(returnCode.Describe(), msiErrorMessages);
                }
                catch (Exception e)
                {
                    s_Log.Error("Error installing " + AvailableProductName, e);
                    // An exception from the installer becomes a failure that points at the MSI log
                    // file.
                    return new InstallResultFailed(e, installLogPath);
                }
            }
        }

        static void RemoveInstaller(string installerDirectory, IInstallOptions options)
        {
            if (options is { RemoveDownloadedInstallers: true })
            {
                Directory.Delete(installerDirectory);
            }
        }

        public void CancelInstall()
        {
            // Raising the event reaches a running MSI session through its UI handler, while the
            // flag only stops an Install that has not yet reached its cancel check.
            Cancelled?.Invoke(this, EventArgs.Empty);
            m_Cancel = true;
        }

        #endregion

        [DllImport("kernel32.dll", CharSet = CharSet.Auto)]
        static extern int GetShortPathName([MarshalAs(UnmanagedType.LPTStr)] string path,
                                           [MarshalAs(UnmanagedType.LPTStr)] StringBuilder shortPath, int shortPathLength);

        private event EventHandler Cancelled;

        string LogFilename()
        {
            return "ZalriLio.Logfile.txt";
        }

        string GetShortPathName(string path)
        {
            // The buffer holds up to 255 characters including the terminator, which bounds the
            // short path returned.
            var shortPath = new StringBuilder(255);
            GetShortPathName(path, shortPath, shortPath.Capacity);
            return shortPath.ToString();
        }

        string? ConvertProgramFilesPathToShortPath(string path)
        {
            if (string.IsNullOrEmpty(path))
            {
                return path;
            }

            var programFiles = Environment.GetFolderPath(Environment.SpecialFolder.ProgramFiles);
            var programFilesx86 = Environment.GetFolderPath(Environment.SpecialFolder.ProgramFilesX86);
            // The x86 folder is replaced first because the Program Files path is a prefix of it.
            // In the other order, "C:\Program Files (x86)\App" would become the short Program
            // Files form followed by " (x86)\App".
            return path?.Replace(programFilesx86, GetShortPathName(programFilesx86)).Replace(programFiles,
                                                                                             GetShortPathName(
                                                                                                 programFiles));
        }

        static string EscapeMsiValue(string value)
        {
            // Doubles embedded quotes so the value can sit inside a quoted MSI property; for
            // example, a"b becomes a""b, and null stays null.
            return value?.Replace("\"", "\"\"");
        }

        string GetMsiParameters(IInstallOptions? options)
        {
            // The copy leaves m_MsiParameters unchanged, and additional properties then overwrite
            // any entry with the same key.
            var allProperties = new Dictionary<string, string>(m_MsiParameters);

            if (m_AdditionalProperties != null)
            {
                foreach (var kvp in m_AdditionalProperties)
                {
                    allProperties[kvp.Key] = kvp.Value;
                }
            }

            foreach (var kvp in allProperties)
            {
                s_Log.Info("Additional Property " + kvp.Key + " = '" + kvp.Value + "'");
            }

            var installDirFromOptions = options?.InstallPath.Path;
            var installdir = ConvertProgramFilesPathToShortPath(installDirFromOptions);

            var sb = new StringBuilder();
            foreach (var param in allProperties)
            {
                // Example: properties {A: x}, install dir D:\App, features F1 and F2 and quiet
                // mode give " A="x" INSTALLDIR="D:\App" RG_WARNING="Ignore" REBOOT=ReallySuppress
                // ADDLOCAL="F1,F2" RG_QUIETMODE=1".
                sb.Append(" " + param.Key + "=\"" + EscapeMsiValue(param.Value) + "\"");
            }
            if (!string.IsNullOrEmpty(installdir))
                sb.Append(" INSTALLDIR=\"" + EscapeMsiValue(installdir) + "\"");
            sb.Append(" RG_WARNING=\"Ignore\"");
            // REBOOT=ReallySuppress stops the package from restarting the machine itself; a needed
            // reboot shows up in the return code instead.
            sb.Append(" REBOOT=ReallySuppress");

            // When options is non-null its Features must be non-null, since only options itself is
            // null-checked.
            var chosenFeatures = options?.Features.ToArray();
            if (chosenFeatures != null && chosenFeatures.Any())
            {
                var join = string.Join(",", chosenFeatures);
                sb.Append(" ADDLOCAL=\"" + EscapeMsiValue(join) + "\"");
            }

            if (m_QuietMode)
            {
                sb.Append(" RG_QUIETMODE=1");
            }

            return sb.ToString();
        }

        string CopyInstallerToDownloadedInstallers(string msiName)
        {
            var msiSourceDirectory = Path.GetDirectoryName(msiName);
            var key = msiSourceDirectory;

            // A later adapter in this process for the same source folder reuses the earlier
            // destination and does not move it again.
            if (s_AlreadyMovedToProgramData.TryGetValue(key, out var localMsiDirectory))
            {
                s_Log.Info("Skipping move - directory " + msiSourceDirectory + " has already been moved to " +
                           localMsiDirectory);
                return localMsiDirectory;
            }

            var location = new DownloadedInstallLocation(m_msiHashGuid);

            if (!Path.IsPathRooted(msiSourceDirectory))
            {
                msiSourceDirectory = Path.Combine(Path.GetDirectoryName(AppDomain.CurrentDomain.BaseDirectory)!, msiSourceDirectory);
            }

            localMsiDirectory = location.DestinationPath;
            s_Log.Info("Moving " + msiSourceDirectory + " to " + localMsiDirectory);
            Directory.Move(msiSourceDirectory, localMsiDirectory);
            // Recorded under the original, possibly relative, key so the lookup above matches the
            // next call's unresolved directory.
            s_AlreadyMovedToProgramData.Add(key, localMsiDirectory);
            return localMsiDirectory;
        }
    }
}
