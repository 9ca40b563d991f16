/*
 * Stores and finds executable paths for installed programs in the local machine registry. Each
 * program has a key, and each version has a subkey named major.minor holding an exec_path string.
 * RegisterInstalledProgram writes the path under the high end of the program's version range.
 * GetExecutableLocation scans the version subkeys for the newest one inside the range and returns
 * its path. Both methods turn registry errors into null or false.
 */
using Microsoft.Win32;
using System;

namespace ZalriLio.SQLToolsUI.ApplicationHandling
{
    public static class ProgramInstalledLocation
    {
        /// <summary>
        /// Return the location of the executable for an InstalledProgram described
        /// </summary>
        /// <param name="ip">the program</param>
        /// <returns>the path to the executable, or null if it cannot be found</returns>
        public static string GetExecutableLocation(InstalledProgram ip)
        {
            if (ip == null)
            {
                return null;
            }
            try
            {
                // The using statement covers the if that follows, so the key is disposed however
                // the block is left; a missing program key gives null.
                using (RegistryKey rkBaseKey = Registry.LocalMachine.OpenSubKey(string.Format(@"Software\ZalriLio\SQLToolsInstalledProducts\{0}", ip.ProgramName)))
                if (rkBaseKey != null)
                {
                    string keyname = null;
                    // Both start below any real version, so the first subkey inside the range is
                    // taken.
                    int maxMajorVersion = -1;
                    int maxMinorVersion = -1;
                    foreach (string keyNameWithVersionString in rkBaseKey.GetSubKeyNames())
                    {
                        string versionKeyMajorString;
                        string versionKeyMinorString;

                        // The name is split at the first dot, so "5.10" yields major 5 and minor
                        // 10, compared as numbers rather than as text.
                        int indexDot = keyNameWithVersionString.IndexOf('.');

                        versionKeyMajorString = keyNameWithVersionString.Substring(0, indexDot);
                        versionKeyMinorString = keyNameWithVersionString.Substring(indexDot + 1);

                        if (!string.IsNullOrEmpty(versionKeyMajorString) && !string.IsNullOrEmpty(versionKeyMinorString))
                        {
                            // A part that is not a number makes Convert.ToInt32 throw; the empty
                            // catch skips just that subkey and the scan continues.
                            try
                            {
                                int versionKeyMajor = Convert.ToInt32(versionKeyMajorString);
                                int versionKeyMinor = Convert.ToInt32(versionKeyMinorString);

                                // A version is taken if its major is higher than the best match so
                                // far, or its major is equal and its minor is higher. Both parts
                                // are checked against their own range separately.
                                if ((versionKeyMajor > maxMajorVersion ||
                                     (versionKeyMajor == maxMajorVersion && versionKeyMinor > maxMinorVersion)) &&
                                    versionKeyMajor >= ip.MajorVersionLow &&
                                    versionKeyMajor <= ip.MajorVersionHigh &&
                                    versionKeyMinor >= ip.MinorVersionLow &&
                                    versionKeyMinor <= ip.MinorVersionHigh)
                                {
                                    // For example, with range 5.0 to 5.3 and subkeys 5.1, 5.3 and
                                    // 6.0: 5.1 is taken first, then 5.3 beats it on the minor, and
                                    // 6.0 fails the major high bound, so 5.3 wins.
                                    keyname = keyNameWithVersionString;
                                    maxMajorVersion = versionKeyMajor;
                                    maxMinorVersion = versionKeyMinor;
                                }
                            }
                            catch
                            {
                            }
                        }
                    }

                    // Only the winning subkey is opened; a missing or non-string exec_path gives
                    // null, with no fallback to an older version.
                    if (!string.IsNullOrEmpty(keyname))
                    {
                        using (RegistryKey rkInst = rkBaseKey.OpenSubKey(keyname))
                        if (rkInst != null)
                        {
                            object exePath = rkInst.GetValue("exec_path");
                            if (exePath is string)
                            {
                                return (string)exePath;
                            }
                        }
                    }
                }

                return null;
            }
            catch
            {
            }
            return null;
        }

        /// <summary>
        /// Register an installed executable for an InstalledProgram
        /// </summary>
        /// <param name="ip">the InstalledProgram</param>
        /// <param name="location">the path to the executable</param>
        /// <returns>true if the registration process was successful</returns>
        public static bool RegisterInstalledProgram(InstalledProgram ip, string location)
        {
            if (ip == null)
            {
                return false;
            }

            try
            {
                // CreateSubKey opens the key if it already exists, so registering again overwrites
                // the path. The key name uses the high versions, which GetExecutableLocation
                // accepts for the same program whenever the low bounds do not exceed them.
                using (RegistryKey rkBaseKey = Registry.LocalMachine.CreateSubKey(string.Format(@"Software\ZalriLio\SQLToolsInstalledProducts\{0}\{1}.{2}", ip.ProgramName, ip.MajorVersionHigh, ip.MinorVersionHigh)))
                {
                    if (rkBaseKey == null)
                    {
                        return false;
                    }
                    rkBaseKey.SetValue("exec_path", location, RegistryValueKind.String);
                    return true;
                }
            }
            catch
            {
            }
            // This is reached only after an exception, such as lacking write access to the local
            // machine hive, was swallowed.
            return false;
        }
    }
}
