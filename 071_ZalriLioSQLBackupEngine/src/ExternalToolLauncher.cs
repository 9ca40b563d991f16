/*
 * Starts helper executables that sit in the directory this assembly was loaded from. The directory
 * is worked out once, and each launch method joins a fixed executable name onto it, starts it and
 * returns the Process, or null when starting fails with a Win32Exception, such as for a missing
 * file.
 */
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.Reflection;

namespace ZalriLio.SQLBackup.Engine
{
	/// <summary>
    /// Launches the external tools installed in the same folder as this assembly.
    /// </summary>
    public static class ExternalToolLauncher
    {
        /// <summary>
        /// Computed once by the type initializer and shared by every launch method.
        /// </summary>
        private static readonly string toolsDirectoryName = GetToolsDirectoryName();

        public static Process LaunchCompressionAnalyzer(ConnectionInformation connectionInformation)
        {
			var toolPath = Path.Combine(toolsDirectoryName, "CompressionAnalyzer.exe");
            try
            {
                if (connectionInformation != null)
                {
                    // With integrated security the tool gets only the server name; otherwise it
                    // gets server, login and the result of EngineUtilities.EncryptPassword,
                    // separated by spaces.
                    var connectionString = connectionInformation.UseIntegratedSecurity
                        ? connectionInformation.ServerName
                        : connectionInformation.ServerName + " " + connectionInformation.Login + " " + EngineUtilities.EncryptPassword(connectionInformation.Password);
                    return Process.Start(toolPath, connectionString);
                }
                return Process.Start(toolPath);
            }
            catch (Win32Exception)
            {
                return null;
            }
        }

        public static Process LaunchMaintenancePlanConversionWizard()
        {
			var toolPath = Path.Combine(toolsDirectoryName, "SQBMaintPlanConv.exe");
            try
            {
                return Process.Start(toolPath);
            }
            catch (Win32Exception)
            {
                return null;
            }
        }

        public static Process LaunchFileConverter()
        {
			var toolPath = Path.Combine(toolsDirectoryName, "SQBConverterGUI.exe");
            try
            {
                return Process.Start(toolPath);
            }
            catch (Win32Exception)
            {
                return null;
            }
        }

        private static string GetToolsDirectoryName()
        {
            var thisAssembly = Assembly.GetAssembly(typeof (ExternalToolLauncher));
			var directoryName = Path.GetDirectoryName(thisAssembly.CodeBase);
			// CodeBase is a file URI, so the directory can still begin with file:\; stripping it
			// leaves a plain path for Path.Combine.
			if (directoryName.StartsWith("file:\\"))
			    directoryName = directoryName.Substring("file:\\".Length);
            return directoryName;

        }
    }
}
