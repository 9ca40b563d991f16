/*
 * Extracts an MSI package instead of installing it. After checking permission on the extract
 * directory, it writes a transform file beside the MSI from the MSI parameters and chosen install
 * path. It then moves the whole folder holding the MSI into the extract directory under a name
 * ending in the version. A cancel request is honoured only between generating the transform and
 * starting the move.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.RegularExpressions;
using ZalriLio.Installer.Logging;
using ZalriLio.Installer.Model.Actions;
using ZalriLio.Installer.Model.Interfaces;
using ZalriLio.Installer.Model.Interfaces.Actions;
using ZalriLio.InstallerEngine.Msi;

namespace ZalriLio.Installer.Adapter
{
    public class MsiExtractor : IInstallationProvider
    {
        static readonly ILog s_Log = LogManager.GetLogger("MsiExtractor");

        readonly string m_ExtractDir;
        readonly string m_MsiName;
        readonly IDictionary<string, string> m_MsiParameters;
        readonly Version m_Version;
        /// <summary>
        /// Set by CancelInstall and read once in Extract, after the transform is generated and
        /// before the move.
        /// </summary>
        bool m_Cancel;

        public MsiExtractor
            (
                string msiName, string extractDir, IDictionary<string, string> msiParameters,
                Version version
            )
        {
            m_MsiName = msiName;
            m_ExtractDir = extractDir;
            m_MsiParameters = msiParameters;
            m_Version = version;
        }

        #region IInstallationProvider Members

        public IInstallResult Install(Action<UpdateProgressEventArgs> updateProgress, IInstallOptions options = null)
        {
            return Extract(updateProgress, options);
        }

        public void CancelInstall()
        {
            m_Cancel = true;
        }

        #endregion

        public static string AppendVersionId(string productName, Version productVersion)
        {
            // Version.ToString prints only the components the Version was built with, so a version
            // of 1.2 gives "1.2".
            var versionId = productVersion.ToString();

            // The product name is currently <Product>_<modifier>*_VERSION
            // The version string would then be inserted in the middle by the code
            // below, so we need to remove the leading underscore and the end of the
            // product name
            productName = Regex.Replace(productName, @"[_\s]+[0-9]+(\.[0-9]+){0,3}.*", "").Trim();

            return productName + " " + versionId;
        }

        public IInstallResult Extract
            (Action<UpdateProgressEventArgs> updateProgress, IInstallOptions options)
        {
            if (!PermissionValidator.UserHasPermission(m_ExtractDir))
            {
                return new InstallResultFailed(string.Format(UserFacingStrings.InstallFailed_PermissionDenied, m_ExtractDir));
            }

            GenerateMST(m_MsiName, m_MsiParameters, options);

            if (m_Cancel)
                return new InstallResultAborted();

            CopyItems(m_MsiName, m_ExtractDir, m_Version);

            return new InstallResultSuccess();
        }

        static void CopyItems(string msiName, string extractDir, Version version)
        {
            var sourceDir = Path.GetDirectoryName(msiName);
            var sourceDirString = Path.GetFileName(sourceDir);
            sourceDirString = AppendVersionId(sourceDirString, version);

            var destDir = Path.Combine(extractDir, sourceDirString);

            if (!Path.IsPathRooted(sourceDir))
            {
                // A relative source folder is resolved from the directory part of the application
                // base directory before the move.
                sourceDir = Path.Combine(Path.GetDirectoryName(AppDomain.CurrentDomain.BaseDirectory)!, sourceDir);
            }

            s_Log.Info("Moving " + sourceDir + " to " + destDir);

            global::ZalriLio.Installer.LongFileName.Directory.Move(sourceDir, destDir);
        }

        static void GenerateMST(string msiName, IDictionary<string, string> msiParameters, IInstallOptions options)
        {
            var msipath = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, msiName);
            // msipath is rooted, so Path.Combine returns its second argument and the transform
            // path is just the MSI path with an .mst extension.
            var mstpath = Path.Combine(Path.GetDirectoryName(msipath)!, Path.ChangeExtension(msipath, "mst"));
            // options may be null here, since Install lets it default to null; no install directory is passed then.
            var installDir = options?.InstallPath.Path;

            s_Log.InfoFormat("Generating '{0}' from '{1}' installDir = '{2}'", mstpath, msipath, installDir);
            MST.Generate(mstpath, msipath, installDir, msiParameters);
        }
    }
}
