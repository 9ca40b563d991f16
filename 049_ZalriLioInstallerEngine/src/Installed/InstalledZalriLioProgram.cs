/*
 * Describes one installed program found in the uninstall registry: its product code, taken from
 * the subkey name; its display version; and its install folder, expanded to long path form. The
 * licensing activation is read on demand from that product's cached MSI package.
 */
using System;
using System.Runtime.InteropServices;
using System.Text;
using Microsoft.Win32;

namespace ZalriLio.InstallerEngine.Installed
{
    public sealed class InstalledZalriLioProgram
    {
        [DllImport("kernel32.dll", CharSet = CharSet.Auto)]
        static extern int GetLongPathName([MarshalAs(UnmanagedType.LPTStr)] string path, [MarshalAs(UnmanagedType.LPTStr)] StringBuilder longPath, int longPathLength);

        public Guid InstallGuid { get; private set; }

        public VersionId Version { get; private set; }

        public string LocationInstalled { get; private set; }

        public LicensingActivation LicensingActivation
        {
            // Each read opens the package again through LocalPackage and parses the activation
            // found there; nothing is cached.
            get
            {
                var installedMsiProperties = new InstalledMsiProperties(InstallGuid);
                return LicensingActivation.ParseActivation(new ReadLicenseFromMsiDatabase(installedMsiProperties.LocalPackage).LicensingActivation);
            }
        }

        internal static bool TryCreate(RegistryKey key, string uninstallGuid, out InstalledZalriLioProgram newProgram)
        {
            Guid installGuid;
            // Creation fails only when the subkey name is not a GUID; the result of the version
            // parse is not checked.
            if (!Guid.TryParse(uninstallGuid, out installGuid))
            {
                newProgram = null;
                return false;
            }

            VersionId version;
            VersionId.TryParse(key.GetValue("DisplayVersion") as string, installGuid, out version);

            newProgram = new InstalledZalriLioProgram
                             {
                                 LocationInstalled = TryGetLongPath(key.GetValue("InstallLocation") as string),
                                 InstallGuid = installGuid,
                                 Version = version
                             };
            return true;
        }

        private static string TryGetLongPath(string shortPath)
        {
            var longPath = new StringBuilder(260);
            var nObj = GetLongPathName(shortPath, longPath, longPath.Capacity);
            // Zero means the call failed, so the path is returned as given.
            if (nObj == 0)
            {
                return shortPath;
            }

            if (nObj <= longPath.Capacity)
            {
                return longPath.ToString();
            }

            // A result larger than the buffer is the size needed, so the buffer grows to it and
            // the call is repeated.
            longPath.Capacity = nObj;
            GetLongPathName(shortPath, longPath, longPath.Capacity);
            return longPath.ToString();
        }
    }
}
