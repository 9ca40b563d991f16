using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Security;
using NullGuard;
using ZalriLio.Installer.Logging;
using Microsoft.Win32;

namespace ZalriLio.InstallerEngine.Installed
{
    internal static class InstalledZalriLioProgramLocator
    {
        private static readonly ILog s_Log = LogManager.GetLogger("InstalledZalriLioProgramLocator");
        private static IEnumerable<InstalledZalriLioProgram> _installed;
        private const string c_UninstallKey = @"SOFTWARE\Microsoft\Windows\CurrentVersion\Uninstall";

        public static IEnumerable<InstalledZalriLioProgram> GetPrograms()
        {
            return _installed ?? (_installed = EnumerateAllZalriLioInstallations());
        }

        private static IEnumerable<InstalledZalriLioProgram> EnumerateAllZalriLioInstallations()
        {
            using (var localMachine = RegistryKey.OpenBaseKey(RegistryHive.LocalMachine, RegistryView.Registry32))
            using (var localMachineX64 = RegistryKey.OpenBaseKey(RegistryHive.LocalMachine, RegistryView.Registry64))
            {
                var zalrilioInstallerItems = LookForInstalledZalriLioProducts(localMachineX64, c_UninstallKey);
                var zalrilioInstallerItems1 = LookForInstalledZalriLioProducts(localMachine, c_UninstallKey);
                return zalrilioInstallerItems.Union(zalrilioInstallerItems1);
            }
        }

        private static IEnumerable<InstalledZalriLioProgram> LookForInstalledZalriLioProducts(RegistryKey myRegKey, string regKey)
        {
            var installedList = new List<InstalledZalriLioProgram>();
            try
            {
                using (var uninstallKey = myRegKey.OpenSubKey(regKey))
                {
                    foreach (var subkeyName in SubkeyNames(uninstallKey))
                    {
                        InstalledZalriLioProgram newProgram;
                        if (FindProgramFromSubkey(uninstallKey, subkeyName, out newProgram))
                        {
                            installedList.Add(newProgram);
                        }
                    }
                }
            }
            catch (SecurityException)
            {
                // Won't have permissions to some areas of the registry.  Carry on.
                s_Log.Error("No permissions to read Uninstall registry");
            }
            catch (Exception e)
            {
                // Something's gone wrong.  We may miss a deactivation or similar...
                s_Log.Error("Failed to read uninstall registry");
                s_Log.Error(e);
            }
            return installedList;
        }

        private static string[] SubkeyNames(RegistryKey subKey)
        {
            // The Uninstall area may not exist.  Return an empty array if so.
            if (subKey != null)
            {
                try
                {
                    return subKey.GetSubKeyNames();
                }
                catch (IOException e)
                {
                    s_Log.Error("Failed to read uninstall area");
                    s_Log.Error(e);
                }
            }

            return new string[0];
        }

        private static bool FindProgramFromSubkey(RegistryKey regKey, string subkeyName, [AllowNull]out InstalledZalriLioProgram newProgram)
        {
            newProgram = null;
            try
            {
                using (RegistryKey guidKey = regKey.OpenSubKey(subkeyName))
                {
                    if (IsZalriLio(guidKey) && AppearsInAddRemovePrograms(guidKey) &&
                        InstalledZalriLioProgram.TryCreate(guidKey, subkeyName, out newProgram))
                    {
                        s_Log.InfoFormat("Found program with guid {0} in {1}", newProgram.InstallGuid,
                                         newProgram.LocationInstalled);
                        return true;
                    }
                }
            }
            catch (SecurityException)
            {
                // Won't have permissions to some areas of the registry.  Carry on.
                s_Log.Error("No permissions to read install area " + subkeyName);
            }
            catch (Exception e)
            {
                // Something's gone wrong.  We may miss a deactivation or similar...
                s_Log.ErrorFormat("Failed to read install area {0}", subkeyName);
                s_Log.Error(e);
            }
            return false;
        }

        /// <summary>
        /// Determines whether an install, based on its GUID registry key, should be shown in Add/Remove programs.
        /// </summary>
        /// <param name="guidKey">The GUID key.</param>
        /// <returns>True if the entry should be displayed, false otherwise.</returns>
        private static bool AppearsInAddRemovePrograms(RegistryKey guidKey)
        {
            object systemComponentValue = guidKey.GetValue("SystemComponent");
            if (systemComponentValue == null)
            {
                return true;
            }

            // What does a SystemComponent value of other than 1 imply?

            if (!Equals(1, systemComponentValue))
            {
                s_Log.Error("Expected SystemComponent to be 1 or absent under " + guidKey);
                return false;
            }

            // The named entry should exist.  If it doesn't, we're in trouble...
            string displayName = guidKey.GetValue("DisplayName") as string;
            if (displayName == null)
            {
                s_Log.Error("Expected to find a ProductName string value under " + guidKey);
                return false;
            }
            RegistryKey regKey;

            using (var localMachine = RegistryKey.OpenBaseKey(RegistryHive.LocalMachine, RegistryView.Registry32))
            using (var localMachineX64 = RegistryKey.OpenBaseKey(RegistryHive.LocalMachine, RegistryView.Registry64))
            {
                regKey = localMachine.OpenSubKey(c_UninstallKey + @"\" + displayName) ?? localMachineX64.OpenSubKey(c_UninstallKey + @"\" + displayName);
            }

            // If we've found a GUID entry for a system component, but no corresponding named entry, this product may have been uninstalled uncleanly.
            if (regKey == null)
            {
                s_Log.Warn("Found a GUID entry which is a system component for " + displayName + ", but no corresponding named entry.  This product may have been uninstalled uncleanly.");
                return false;
            }
            using (regKey)
            {
                object namedSystemComponentValue = regKey.GetValue("SystemComponent");
                if (namedSystemComponentValue == null)
                {
                    return true;
                }

                s_Log.Error(string.Format("Did not expect to find a SystemComponent value under {0} but found {1}", regKey, namedSystemComponentValue));
                return false;
            }
        }

        /// <summary>
        /// Determines whether the source of the passed uninstall key considers itself to be part of ZalriLio.
        /// </summary>
        /// <param name="uninstallKey">The uninstall key.</param>
        private static bool IsZalriLio(RegistryKey uninstallKey)
        {
            string urlInfoAbout = uninstallKey?.GetValue("URLInfoAbout") as string;
            return !string.IsNullOrEmpty(urlInfoAbout) && urlInfoAbout.ToLower().Contains("zalrilio");
        }
    }
}
