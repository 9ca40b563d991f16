/*
 * Describes one installable MSI product: a property table plus the hash, per-platform MSI paths,
 * upgrade rules, launch conditions, prerequisites and sub-install folders given to the
 * constructor. Most public values are read from the property table on each access and come back
 * null or false when a key is absent. The constructor splits the RGProgs and RGSuppressProgs lists
 * once and fixes ProductName. FeatureToRequiredProgramList, MsiPath and the expanded InstallPath
 * are cached in fields on first read.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using ZalriLio.Installer.Logging;
using ZalriLio.InstallerEngine.Interfaces;
using ZalriLio.InstallerEngine.InstallShield;
using ZalriLio.InstallerEngine.Msi;
using ZalriLio.InstallerEngine.PathUtils;
using Newtonsoft.Json;

namespace ZalriLio.InstallerEngine.Project
{
    [Serializable]
    public class ToolbeltProjectItem : IToolbeltProjectItem
    {
        private const string INSTALLDIR = "[INSTALLDIR]";

        private readonly Dictionary<Platforms, string> m_MsiPaths;
        private readonly List<string> m_SubInstallFolders;

        private string m_InstallPath;
        private byte[] m_MsiHash;
        private string m_MsiPath;
        /// <summary>
        /// Stored by reference, so later changes by the caller show through every property-backed
        /// member.
        /// </summary>
        private readonly Dictionary<string, string> m_msiProperties;
        private Dictionary<string, List<string>> m_FeatureToRequiredProgramList;

        private static readonly ILog s_Log = LogManager.GetLogger("MSTItem");

        /// <summary>
        /// Leaves the readonly fields and get-only properties at their defaults. On an instance
        /// built this way, members that read the property table, the MSI paths or the sub-folder
        /// list fail.
        /// </summary>
        public ToolbeltProjectItem()
        {
        }

        public ToolbeltProjectItem(
            byte[] msiHash,
            Dictionary<Platforms, string> msiPaths,
            Dictionary<string, string> properties,
            List<ToolbeltProjectItemUpgrade> upgrades,
            List<MsiLaunchCondition> launchConditions,
            bool licensingRequired,
            List<IMsiConditionalAction> conditionalActions,
            string installPath,
            List<string> subPaths,
            Icon icon,
            long installSize,
            List<AdditionalComponent> prqs,
            List<EssentialItem> ess)
        {
            // The setter clones the array, so later edits to msiHash by the caller do not reach
            // this item.
            MsiHash = msiHash;
            Upgrades = upgrades;
            LicensingRequired = licensingRequired;
            InstallPath = installPath;
            m_SubInstallFolders = subPaths;
            ProgramIcon = icon;
            InstallSize = installSize;
            EssentialItems = ess;
            AdditionalComponents = prqs;
            MsiLaunchConditions = launchConditions;
            AdditionalPrograms = new List<string>();
            SuppressedPrograms = new List<string>();
            m_MsiPaths = msiPaths;
            MsiActionsForRequirements = conditionalActions;
            m_msiProperties = properties;
            // Must follow the assignments of AdditionalPrograms, SuppressedPrograms and
            // m_msiProperties, because it reads the table and adds to both lists.
            BuildListsFromMsiProperties();
            // UpgradeCode and ProductVersion read the property table, so it has to be assigned
            // before this line. A missing or unparsable version leaves the name as it is.
            ProductName = RemoveVersionFromName(m_msiProperties.GetValueOrDefault("ProductName"), UpgradeCode, ProductVersion?.ToString());
        }

        public string ProductName { get; }

        public string Description => m_msiProperties.GetValueOrDefault("ARPCOMMENTS");
        public string WebLink => m_msiProperties.GetValueOrDefault("ARPURLUPDATEINFO");
        public string DownloadLink => m_msiProperties.GetValueOrDefault("RGDownloadInstallerUrl");

        /// <summary>
        /// A missing key yields Guid.Empty. A value that is not in a Guid string format throws
        /// FormatException on every read, including the read in the constructor.
        /// </summary>
        public Guid UpgradeCode => (m_msiProperties.GetValueOrDefault("UpgradeCode") != null) ? new Guid(m_msiProperties.GetValueOrDefault("UpgradeCode")) : default(Guid);

        public string PostInstallLaunchFile => m_msiProperties.GetValueOrDefault("InstallCommand");

        /// <summary>
        /// True only when the value equals "on" ignoring case, e.g. "ON". A missing key compares
        /// null with "on", which is non-zero, so the result is false.
        /// </summary>
        public bool LaunchByDefault => String.Compare(m_msiProperties.GetValueOrDefault("InstallCommandCheck"), "on", StringComparison.InvariantCultureIgnoreCase) == 0;

        public bool ExtractOnly => String.Compare(m_msiProperties.GetValueOrDefault("ExtractOnly"), "yes", StringComparison.InvariantCultureIgnoreCase) == 0;

        /// <summary>
        /// Parsed anew on every read, with the upgrade code passed to VersionId.TryParse. The
        /// result is null when the key is missing or does not parse.
        /// </summary>
        public VersionId ProductVersion => VersionId.TryParse(m_msiProperties.GetValueOrDefault("ProductVersion"), UpgradeCode, out var result) ? result : null;

        public ICollection<string> AdditionalPrograms { get; }

        public ICollection<string> SuppressedPrograms { get; }

        /// <summary>
        /// Deserialised on first read from the RGFeatures JSON object, such as {"Core":["A","B"]},
        /// and then cached; a missing key caches an empty dictionary. The same instance is returned
        /// each time, so edits made by a caller persist.
        /// </summary>
        public Dictionary<string, List<string>> FeatureToRequiredProgramList
        {
            get
            {
                if (m_FeatureToRequiredProgramList != null)
                {
                    return m_FeatureToRequiredProgramList;
                }

                var featureToRequiredProgramListJson = m_msiProperties.GetValueOrDefault("RGFeatures");

                if (featureToRequiredProgramListJson == null)
                {
                    m_FeatureToRequiredProgramList = new Dictionary<string, List<string>>();
                    return m_FeatureToRequiredProgramList;
                }

                m_FeatureToRequiredProgramList = JsonConvert.DeserializeObject<Dictionary<string, List<string>>>(featureToRequiredProgramListJson);
                return m_FeatureToRequiredProgramList;
            }
        }

        /// <summary>
        /// Builds a new list of the keys on each read, in the dictionary's enumeration order.
        /// </summary>
        public IList<string> Features => FeatureToRequiredProgramList.Keys.ToList();

        public List<IMsiConditionalAction> MsiActionsForRequirements { get; }

        public List<ToolbeltProjectItemUpgrade> Upgrades { get; }

        /// <summary>
        /// Expands only the exact tokens %LocalAppData% and %ProgramFiles% and writes the result
        /// back, so the expansion is done once. Any other %...% text is left as it is.
        /// </summary>
        public string InstallPath
        {
            get
            {
                if (m_InstallPath != null && m_InstallPath.Contains("%"))
                {
                    var localAppDataFolder = Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData);
                    var programFilesFolder = Environment.GetFolderPath(Environment.SpecialFolder.ProgramFiles);
                    m_InstallPath = m_InstallPath.Replace("%LocalAppData%", localAppDataFolder);
                    m_InstallPath = m_InstallPath.Replace("%ProgramFiles%", programFilesFolder);
                }
                return m_InstallPath;
            }

            set => m_InstallPath = value;
        }
        /// <summary>
        /// Requires a non-null ProductVersion; with a missing or unparsable version this read
        /// throws NullReferenceException.
        /// </summary>
        public Version ProductVersionToVersion => ProductVersion.ToVersion;

        public Icon ProgramIcon { get; }

        public long InstallSize { get; }


        public ICollection<AdditionalComponent> AdditionalComponents { get; }

        public ICollection<EssentialItem> EssentialItems { get; }

        public ICollection<MsiLaunchCondition> MsiLaunchConditions { get; }

        public bool LicensingRequired { get; }

        /// <summary>
        /// A folder containing [INSTALLDIR] yields two entries. For example, "[INSTALLDIR]\Plugins"
        /// with InstallPath C:\A and currentPath D:\B gives C:\A\Plugins and D:\B\Plugins. Other
        /// folders pass through unchanged, and the case-sensitive set drops exact duplicates.
        /// </summary>
        public HashSet<string> GetSubInstallFolders(string currentPath)
        {
            var subInstallFolders = new HashSet<string>();
            string installPath = InstallPath;
            foreach (string subInstallFolder in m_SubInstallFolders)
            {
                if (subInstallFolder.Contains(INSTALLDIR))
                {
                    // A null InstallPath or currentPath makes Replace delete the token instead of
                    // substituting it.
                    subInstallFolders.Add(subInstallFolder.Replace(INSTALLDIR, installPath));
                    subInstallFolders.Add(subInstallFolder.Replace(INSTALLDIR, currentPath));
                }
                else
                {
                    subInstallFolders.Add(subInstallFolder);
                }
            }
            return subInstallFolders;
        }

        /// <summary>
        /// True only when the key exists and its value parses with bool.TryParse as true, e.g.
        /// "True". A value of "1" or "yes", or a missing key, gives false.
        /// </summary>
        public bool GetIgnoreRelatedUpgradeCodes()
        {
            var ignoreRelatedUpgradeCodes = false;
            return m_msiProperties.ContainsKey("RGTOOLBELTIGNORERELATEDPRODUCTS") &&
                   bool.TryParse(m_msiProperties["RGTOOLBELTIGNORERELATEDPRODUCTS"], out ignoreRelatedUpgradeCodes) && ignoreRelatedUpgradeCodes;
        }

        public static string GetCustomInternalMsiFilename(string customMsiFilename)
        {
            return "INTERNAL_" + customMsiFilename;
        }

        public string GetDefaultInternalMsiFilename()
        {
            // Lowercases just the file name: a MsiPath of C:\Pkg\Tool.MSI gives INTERNAL_tool.msi.
            return GetCustomInternalMsiFilename(Path.GetFileName(MsiPath).ToLowerInvariant());
        }

        /// <summary>
        /// Changes the name only when the version parses: trailing digits and dots are stripped and
        /// major.minor is appended. "Tool 3.1.4" with version 3.1.4 becomes "Tool 3.1", and
        /// "Tool2019" with 3.1 also becomes "Tool 3.1".
        /// </summary>
        private static string RemoveVersionFromName(string displayName, Guid productCode, string displayVersionId)
        {
            var displayNameWithoutVersion = displayName;
            VersionId obj;

            if (VersionId.TryParse(displayVersionId, productCode, out obj))
            {
                displayNameWithoutVersion = displayName.Trim();

                displayNameWithoutVersion =
                    displayNameWithoutVersion.TrimEnd('0', '1', '2', '3', '4', '5', '6', '7', '8', '9', '.');

                displayNameWithoutVersion = string.Format("{0} {1}.{2}", displayNameWithoutVersion.Trim(),
                    obj.Major, obj.Minor);
            }

            return displayNameWithoutVersion;
        }

        /// <summary>
        /// Splits both properties on '*' and keeps empty pieces, so "A**B" adds A, an empty string
        /// and B. Suppressed names are lowercased with the current culture; required names are kept
        /// as written.
        /// </summary>
        private void BuildListsFromMsiProperties()
        {
            if (m_msiProperties.ContainsKey("RGProgs"))
            {
                string[] required_programs = m_msiProperties["RGProgs"].Split('*');

                foreach (string program in required_programs)
                {
                    AdditionalPrograms.Add(program);
                }
            }

            if (m_msiProperties.ContainsKey("RGSuppressProgs"))
            {
                string[] suppressed_products = m_msiProperties["RGSuppressProgs"].Split('*');

                foreach (string suppressed_product in suppressed_products)
                {
                    SuppressedPrograms.Add(suppressed_product.ToLower());
                }
            }
        }

        /// <summary>
        /// Chosen from the pointer size of the running process, so a 32-bit process on a 64-bit OS
        /// reports x86.
        /// </summary>
        private static Platforms LocalPlatform
        {
            get
            {
                switch (IntPtr.Size)
                {
                    case 4:
                        return Platforms.x86;
                    case 8:
                        return Platforms.x64;
                    default:
                        return Platforms.AnyCpu;
                }
            }
        }

        public string MsiPath
        {
            get
            {
                // Picks the MSI for the process platform, else AnyCpu, else the first entry in
                // dictionary order, and then caches it. With an empty dictionary the path stays
                // null, so the lookup and the log line repeat on each read.
                if (m_MsiPath == null)
                {
                    if (m_MsiPaths.ContainsKey(LocalPlatform))
                    {
                        m_MsiPath = m_MsiPaths[LocalPlatform];
                    }
                    else if (m_MsiPaths.ContainsKey(Platforms.AnyCpu))
                    {
                        m_MsiPath = m_MsiPaths[Platforms.AnyCpu];
                    }
                    else
                    {
                        foreach (string platform in m_MsiPaths.Values)
                        {
                            m_MsiPath = platform;
                            break;
                        }
                    }

                    s_Log.InfoFormat("Msi Path {0} for {1}", m_MsiPath, LocalPlatform);
                }

                return m_MsiPath;
            }
        }

        public byte[] MsiHash
        {
            // Returns a fresh copy on each read, so callers cannot alter the stored hash.
            get => (byte[]) m_MsiHash?.Clone();
            private set
            {
                if (value == null)
                {
                    m_MsiHash = null;
                    return;
                }

                m_MsiHash = (byte[])value.Clone();
            }
        }
    }

    [Serializable]
    public class ToolbeltProjectItemUpgrade
    {
        /// <summary>
        /// Bit 2 of the upgrade attribute marks a detect-only entry.
        /// </summary>
        private const int msidbUpgradeAttributesOnlyDetect = 2;
        private readonly int m_Attribute;

        public ToolbeltProjectItemUpgrade(Guid upgradeCode, VersionId versionMin, VersionId versionMax, int attribute)
        {
            UpgradeCode = upgradeCode;
            VersionMin = versionMin;
            VersionMax = versionMax;
            m_Attribute = attribute;
        }

        /// <summary>
        /// False when the detect-only bit is set: attribute 2 or 3 gives false, and 0 or 1 gives
        /// true.
        /// </summary>
        public bool RemoveOnUpgrade => ((m_Attribute & msidbUpgradeAttributesOnlyDetect) != msidbUpgradeAttributesOnlyDetect);

        public VersionId VersionMin { get; set; }

        public VersionId VersionMax { get; set; }

        public Guid UpgradeCode { get; set; }
    }
}
