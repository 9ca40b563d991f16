/*
 * Installs or extracts one prerequisite component. Install first skips optional prerequisites
 * unless extracting. It then downloads any listed files next to the action file after an internet
 * check, and honours cancellation. In extract mode it copies the action file into the extract
 * directory and, for non-MSI actions, writes a PowerShell wrapper beside it. Otherwise it runs an
 * MSI through a nested installer built from parsed parameters, or starts an executable or batch
 * file and waits. CancelInstall sets a flag checked between steps and raises a private event that
 * forwards cancellation to the nested MSI installer.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Runtime.InteropServices;
using ZalriLio.Installer.LongFileName;
using ZalriLio.Installer.Logging;
using ZalriLio.Installer.Model.Actions;
using ZalriLio.Installer.Model.Interfaces;
using ZalriLio.Installer.Model.Interfaces.Actions;
using ZalriLio.Installer.ParameterParsing;
using ZalriLio.InstallerEngine;
using ZalriLio.InstallerEngine.Interfaces;
using ZalriLio.InstallerEngine.PathUtils;
using Directory = ZalriLio.Installer.LongFileName.Directory;
using File = ZalriLio.Installer.LongFileName.File;
using Path = System.IO.Path;

namespace ZalriLio.Installer.Adapter
{
    public class PrerequisiteInstallationProvider : IInstallationProvider
    {
        private static readonly ILog s_Log = LogManager.GetLogger("PrerequisiteInstallationProvider");
        private readonly ICommandLineParameters m_CommandLineParameters;
        private readonly IInternetStatusChecker m_InternetStatusChecker;
        private readonly IAdditionalComponent m_Prerequisite;
        /// <summary>
        /// Only CancelInstall sets this flag and nothing resets it, so after a cancel every later
        /// Install call on this instance returns aborted.
        /// </summary>
        private bool m_Cancel;

        /// <summary>
        /// The array returned by CommandLineToArgvW must be released with LocalFree, which
        /// ParseMsiParameters does in its finally block.
        /// </summary>
        [DllImport("shell32.dll", EntryPoint = "CommandLineToArgvW")]
        private static extern IntPtr CommandLineToArgvW([MarshalAs(UnmanagedType.LPWStr)] string lpCmdLine, out int pNumArgs);

        [DllImport("kernel32.dll", EntryPoint = "LocalFree")]
        private static extern IntPtr LocalFree(IntPtr hMem);

        public PrerequisiteInstallationProvider(IAdditionalComponent prerequisite, ICommandLineParameters commandLineParameters, IInternetStatusChecker internetStatusChecker)
        {
            m_CommandLineParameters = commandLineParameters;
            m_Prerequisite = prerequisite;
            m_InternetStatusChecker = internetStatusChecker;
        }

        private bool FilesNeedToBeDownloaded
        {
            get
            {
                var downloadFiles = m_Prerequisite.DownloadFiles;
                return downloadFiles != null && downloadFiles.Any();
            }
        }

        /// <summary>
        /// The flag is set before the event fires, and the delegate is copied to a local so it
        /// cannot become null between the check and the call.
        /// </summary>
        public void CancelInstall()
        {
            m_Cancel = true;
            var cancelled = Cancelled;
            if (cancelled != null)
            {
                cancelled(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// Forwards to the protected virtual overload so subclasses can replace the install logic.
        /// </summary>
        IInstallResult IInstallationProvider.Install(Action<UpdateProgressEventArgs> updateProgress, IInstallOptions options)
        {
            return Install(updateProgress, options);
        }

        protected virtual IInstallResult Install(Action<UpdateProgressEventArgs> updateProgress,
            IInstallOptions options = null)
        {
            // With Extract=false and IsRequired=false the component is skipped. In extract mode
            // even optional prerequisites are processed.
            if (!m_CommandLineParameters.Extract && !m_Prerequisite.IsRequired)
            {
                s_Log.Info(string.Format(UserFacingStrings.Dependency_Skipped, m_Prerequisite.Name, m_Prerequisite.IsRequired));
                return new InstallResultNotAttempted();
            }

            if (FilesNeedToBeDownloaded)
            {
                //try to download files
                if (!m_InternetStatusChecker.Check())
                {
                    // Fails before any progress is reported and before any file is written.
                    return new InstallResultFailed(UserFacingStrings.Download_NoInternetConnection);
                }

                updateProgress(new UpdateProgressEventArgs(){Description = string.Format(UserFacingStrings.Download_Description, m_Prerequisite.Name)});

                foreach (var file in m_Prerequisite.DownloadFiles)
                {
                    if (m_Cancel)
                    {
                        return new InstallResultAborted();
                    }

                    // Downloads land in the action file's folder. For example, action
                    // "deps\setup.exe" with current directory C:\inst and file "data.cab" gives
                    // C:\inst\deps\data.cab.
                    var filepath = Path.Combine(Path.GetDirectoryName(MakePathAbsolute(m_Prerequisite.Action.Text)), file.FileName);
                    
                    try
                    {
                        DownloadFile(file.Url, filepath);
                    }
                    catch (Exception ex)
                    {
                        var message = string.Format(UserFacingStrings.Download_Error, m_Prerequisite.Name);
                        s_Log.Error(message, ex);
                        return new InstallResultFailed(message);
                    }
                }
            }

            //Check for cancel in case the user skipped the downloading of prereqs
            if (m_Cancel) return new InstallResultAborted();

            // In extract mode the action is never run; only the action file is copied.
            if (m_CommandLineParameters.Extract)
            {
                return CopyFile(MakePathAbsolute(m_Prerequisite.Action.Text));
            }
            switch (m_Prerequisite.Action.Type)
            {
                case ActionType.InstallMsi:
                {
                    // The parsed map replaces MsiParameters in a copy of the caller's parameters,
                    // which is handed to the nested installer.
                    var parameterMap = ParseMsiParameters(m_Prerequisite.Action.Parameters);
                    var msiArgs = new PrerequisiteCommandLineParameters(m_CommandLineParameters, parameterMap);
                    IInstallationProvider provider =
                        new Msi(m_Prerequisite.Action.Text, Guid.NewGuid(), msiArgs,
                            m_Prerequisite.Parameters, false, new Version()).Installer;
            
                    // Subscribed only after the nested provider exists. A cancel that happens
                    // earlier is caught by the flag check above.
                    Cancelled += (sender, args) => provider.CancelInstall();
                    return provider.Install(updateProgress, options);
                }

                case ActionType.Executable:
                case ActionType.Batch:
                {
                    // Executable and batch actions both go through a direct process start with the
                    // action parameters.
                    return ExecuteFile(MakePathAbsolute(m_Prerequisite.Action.Text));
                }

                default:
                {
                    return new InstallResultFailed(string.Format(UserFacingStrings.Prerequisite_UnexpectedActionType, m_Prerequisite.Action.Type));
                }
            }
        }

        private event EventHandler Cancelled;

        /// <summary>
        /// Splits the parameter string with Windows argv rules, for example `A="x y" /q` gives
        /// ["A=x y", "/q"], and hands the pieces to ArgumentParser. A null pointer from the split
        /// is logged and turned into an installer exception.
        /// </summary>
        private static IDictionary<string, string> ParseMsiParameters(string parameters)
        {
            int argc;
            var argv = CommandLineToArgvW(parameters, out argc);
            if (argv == IntPtr.Zero)
            {
                s_Log.Error(string.Format(UserFacingStrings.Msi_CannotParseParametersWithList, parameters));
                throw new ZalriLioInstallerException(UserFacingStrings.Msi_CannotParseParameters);
            }

            var args = new string[argc];

            try
            {
                for (int i = 0; i < argc; i++)
                {
                    // Each argv slot is a pointer read at offset i*IntPtr.Size and converted from
                    // UTF-16.
                    args[i] = Marshal.PtrToStringUni(Marshal.ReadIntPtr(argv, i*IntPtr.Size));
                }

                var parser = new ArgumentParser(x =>
                {
                    s_Log.Info(x);
                });

                return parser.ParseArguments(args).Parameters;
            }
            finally
            {
                // Frees the native array even when marshalling or parsing throws.
                LocalFree(argv);
            }
        }

        private static string ReturnCodesToRebootAsPowershellArrayString(IList<int> returnCodesToReboot)
        {
            // Aggregate throws on an empty sequence, so an empty list returns the literal @()
            // instead. A list of 1,2,5 becomes "1,2,5".
            if (!returnCodesToReboot.Any()) return "@()";

            return returnCodesToReboot.Select(x => x.ToString()).Aggregate((x, y) => x + "," + y);
        }

        /// <summary>
        /// Replaces every character invalid in a file name with an underscore, so "a/b:c" becomes
        /// "a_b_c".
        /// </summary>
        private static string ReplaceInvalidFilenameCharacters(string filename)
        {
            var invalidFileNameChars = Path.GetInvalidFileNameChars();

            var result = filename;
            foreach(var invalidChar in invalidFileNameChars)
            {
                result = result.Replace(invalidChar, '_');
            }

            return result;
        }

        /// <summary>
        /// Relative paths resolve against the process's current directory at call time.
        /// </summary>
        private string MakePathAbsolute(string path)
        {
            if (!Path.IsPathRooted(path))
            {
                return Path.Combine(Environment.CurrentDirectory, path);
            }
            return path;
        }

        /// <summary>
        /// Runs the file directly without the shell and blocks until it exits. Any non-zero exit
        /// code is reported as a failure.
        /// </summary>
        private IInstallResult ExecuteFile(string executablePath)
        {
            var name = Path.GetFileName(executablePath);
            
            var startInfo = new ProcessStartInfo(executablePath);
            startInfo.Arguments = m_Prerequisite.Action.Parameters;
            startInfo.UseShellExecute = false;
            
            using (var process = Process.Start(startInfo))
            {
                if (process == null)
                {
                    return new InstallResultFailed(string.Format(UserFacingStrings.Dependency_CouldNotExecute, name));
                }

                process.WaitForExit();
                if (process.ExitCode != 0)
                {
                    return new InstallResultFailed(string.Format(UserFacingStrings.Dependency_NonZeroExitCode, name, process.ExitCode));
                }
            }

            return new InstallResultSuccess();
        }

        /// <summary>
        /// Downloads to target.tmp first, so an interrupted download never occupies the final name.
        /// An existing target is deleted before the temporary file is moved into place.
        /// </summary>
        private void DownloadFile(string source, string target)
        {
            var temporaryFile = target + ".tmp";

            Directory.CreateDirectory(Path.GetDirectoryName(target));
            
            using (var client = new WebClient())
            {
                client.DownloadFile(source, temporaryFile);
            }

            if (File.Exists(target))
            {
                File.Delete(target);
            }

            File.Move(temporaryFile, target, false);
        }

        /// <summary>
        /// Writes &lt;sanitized description&gt;.ps1 beside the copied file. The script starts that
        /// file, waits for it, and prints "Reboot required." when its exit code is in the reboot
        /// list. Single quotes are doubled for PowerShell single-quoted strings. Errors are logged
        /// and swallowed, so extraction still reports success.
        /// </summary>
        private void ExtractPowershellScript(string fileName)
        {
            try 
            {
                s_Log.Info(string.Format(UserFacingStrings.ExtractPowershellScript_Start, fileName));

                var innerPrereqName = ReplaceInvalidFilenameCharacters(m_Prerequisite.Description);
                
                using (var fileStream = File.Open(Path.Combine(Path.GetDirectoryName(fileName), innerPrereqName + ".ps1"), FileMode.Create, FileAccess.Write, FileShare.None))
                using (var writer = new StreamWriter(fileStream))
                {
                    const string returnCodesToRebootAsPowershellArrayString = "returnCodesToReboot";
                    writer.WriteLine("[int[]] $" + returnCodesToRebootAsPowershellArrayString + " = " + ReturnCodesToRebootAsPowershellArrayString(m_Prerequisite.Action.ReturnCodesToReboot));
                    writer.WriteLine("$executable = '" + fileName.Replace("'", "''") + "'");
                    // When there are no parameters, the -ArgumentList switch is left out entirely.
                    var argumentList = (string.IsNullOrEmpty(m_Prerequisite.Action.Parameters) ? "" : "-ArgumentList '" + m_Prerequisite.Action.Parameters.Replace("'", "''") + "'");
                    writer.WriteLine("$process = Start-Process -FilePath $executable " + argumentList + " -Wait -PassThru");
                    writer.WriteLine("if ($" + returnCodesToRebootAsPowershellArrayString + " -contains $process.ExitCode) {");
                    writer.WriteLine("\tWrite-Output \"Reboot required.\"");
                    writer.Write("}");
                }
            }
            catch (Exception e)
            {
                s_Log.Error(string.Format(UserFacingStrings.ExtractPowershellScript_Failed, fileName), e);
            }
        }

        private IInstallResult CopyFile(string fileName)
        {
            var targetDirectory = PathCombiner.Combine(m_CommandLineParameters.ExtractDir, "dependencies", m_Prerequisite.Name);
            if (!Directory.Exists(targetDirectory))
            {
                Directory.CreateDirectory(targetDirectory);
            }

            var targetFilePath = PathCombiner.Combine(targetDirectory, Path.GetFileName(fileName));
            File.Copy(fileName, targetFilePath, true);

            // A script is written only when the file does not end in .msi and the action is not
            // InstallMsi.
            if (Path.GetExtension(targetFilePath).ToLowerInvariant() != ".msi" && m_Prerequisite.Action.Type != ActionType.InstallMsi)
            {
                ExtractPowershellScript(targetFilePath);
            }

            return new InstallResultSuccess();
        }

        // Dummy command line parameters used for customizing issueing msiexec.exe command.
        private class PrerequisiteCommandLineParameters : ICommandLineParameters
        {
            /// <summary>
            /// Copies every setting from the outer parameters except MsiParameters, which is
            /// replaced by the parsed map.
            /// </summary>
            public PrerequisiteCommandLineParameters(ICommandLineParameters parameters, IDictionary<string, string> msiParameters)
            {
                QuietMode = parameters.QuietMode;
                Extract = parameters.Extract;
                ExtractDir = parameters.ExtractDir;
                LogFileName = parameters.LogFileName;
                VerboseLog = parameters.VerboseLog;
                MsiParameters = msiParameters;
                SuppressChecks = parameters.SuppressChecks;
                CfuProduct = parameters.CfuProduct;
                IsCfuInstall = parameters.IsCfuInstall;
                RemoveDownloadedInstallers = parameters.RemoveDownloadedInstallers;
                ProductsToInstall = parameters.ProductsToInstall;
            }

            public bool QuietMode { get; }

            public bool Extract { get; }

            public string ExtractDir { get; }

            public string LogFileName { get; }

            public bool VerboseLog { get; }

            public IDictionary<string, string> MsiParameters { get; }

            public string CfuProduct { get; }
            public bool IsCfuInstall { get; }
            public bool SuppressChecks { get; }
            public bool RemoveDownloadedInstallers { get; }
            public IEnumerable<string> ProductsToInstall { get; }
        }
    }
}
