using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using System.Text;
using ZalriLio.InstallerEngine;
using ZalriLio.InstallerEngine.Interfaces;
using ZalriLio.InstallerEngine.InstallShield;
using ZalriLio.InstallerEngine.Msi;
using ZalriLio.InstallerEngine.Project;
using ZalriLio.InstallerEngine.ProjectItems;
using Xunit;

namespace Backend.Tests.Installer
{
    public class BundleProjectTests : IDisposable
    {
        readonly string m_Dir = Path.Combine(Path.GetTempPath(), "installer-project-" + Guid.NewGuid().ToString("N"));

        public BundleProjectTests()
        {
            Directory.CreateDirectory(m_Dir);
        }

        public void Dispose()
        {
            Directory.Delete(m_Dir, true);
        }

        // A product package as the project stores it. ToolbeltProjectItem itself reads product
        // versions through Windows Installer (msi.dll), which this machine does not have.
        [Serializable]
        internal class Item : IToolbeltProjectItem
        {
            readonly string[] m_Programs;
            public Item(string name, Guid upgradeCode, params string[] programs) { ProductName = name; UpgradeCode = upgradeCode; m_Programs = programs; }
            public string ProductName { get; }
            public Guid UpgradeCode { get; }
            public ICollection<AdditionalComponent> AdditionalComponents => new List<AdditionalComponent>();
            public ICollection<string> AdditionalPrograms => new List<string>(m_Programs ?? new string[0]);
            public string Description => "About " + ProductName;
            public ICollection<EssentialItem> EssentialItems => new List<EssentialItem>();
            public bool ExtractOnly => false;
            public IList<string> Features => new List<string>();
            public Dictionary<string, List<string>> FeatureToRequiredProgramList => new Dictionary<string, List<string>>();
            public string InstallPath => "Tools";
            public long InstallSize => 1024;
            public bool LaunchByDefault => false;
            public bool LicensingRequired => false;
            public List<IMsiConditionalAction> MsiActionsForRequirements => new List<IMsiConditionalAction>();
            public byte[] MsiHash => null;
            public ICollection<MsiLaunchCondition> MsiLaunchConditions => new List<MsiLaunchCondition>();
            public string MsiPath => ProductName + ".msi";
            public string PostInstallLaunchFile => null;
            public VersionId ProductVersion => null;
            public Version ProductVersionToVersion => new Version(3, 2);
            public System.Drawing.Icon ProgramIcon => null;
            public ICollection<string> SuppressedPrograms => new List<string>();
            public List<ToolbeltProjectItemUpgrade> Upgrades => new List<ToolbeltProjectItemUpgrade>();
            public string WebLink => null;
            public string DownloadLink => null;
            public string GetDefaultInternalMsiFilename() => MsiPath;
            public HashSet<string> GetSubInstallFolders(string currentPath) => new HashSet<string>();
            public bool GetIgnoreRelatedUpgradeCodes() => false;
        }

        [Fact]
        public void SavesAndLoadsTheProjectAndMarksProductsFromProjectItemsXml()
        {
            Guid compare = Guid.NewGuid(), prompt = Guid.NewGuid(), monitor = Guid.NewGuid();
            var path = Path.Combine(m_Dir, ToolbeltProject.DefaultFileName());
            var eula = Encoding.UTF8.GetBytes("{\\rtf1 End user licence agreement}");
            new ToolbeltProject(path, new[] { new Item("Compare", compare), new Item("Prompt", prompt), new Item("Monitor", monitor) }, "Tools", eula)
                .SaveToDisk();

            var project = ToolbeltProject.LoadFromDisk(path);
            Assert.Equal("Tools", project.Title);
            Assert.Equal(eula, project.EULA);
            Assert.Equal(new[] { "Compare", "Prompt", "Monitor" }, project.ToolbeltProjectItems.Select(i => i.ProductName).ToArray());

            var settings = new ProjectItemsXml();
            settings.PrimaryItems.Add(compare);
            settings.AdvertiseOnlyItems.Add(monitor);
            var xml = Path.Combine(m_Dir, "ProjectItems.xml");
            settings.Save(xml);

            var products = project.ToolbeltProjectItems.Select(i => new Product(i)).ToList();
            ProjectItemsXml.Load(xml).PutDefaultSettingOnProducts(products, out var marked);
            var byCode = marked.ToDictionary(p => p.UpgradeCode);
            Assert.True(byCode[compare].SelectByDefault);
            Assert.False(byCode[prompt].SelectByDefault);
            Assert.True(byCode[monitor].AdvertiseOnly);
            Assert.False(byCode[monitor].SelectByDefault);
        }

        [Fact]
        public void AdapterOffersTheBundlesProductsAsEngineProducts()
        {
            Guid compare = Guid.NewGuid(), prompt = Guid.NewGuid();
            new ToolbeltProject(Path.Combine(m_Dir, ToolbeltProject.DefaultFileName()),
                new[] { new Item("Compare", compare), new Item("Prompt", prompt) }, "Tools", new byte[0]).SaveToDisk();
            var settings = new ProjectItemsXml();
            settings.PrimaryItems.Add(compare);
            // A code the bundle does not carry is passed over.
            settings.PrimaryItems.Add(Guid.NewGuid());
            settings.Save(Path.Combine(m_Dir, "ProjectItems.xml"));

            // The installer reads both files from its own folder.
            var before = Environment.CurrentDirectory;
            Environment.CurrentDirectory = m_Dir;
            try
            {
                var products = new ZalriLio.Installer.Adapter.ToolbeltProjectProvider().GetProject().Products.ToList();
                Assert.Equal(new[] { "Compare", "Prompt" }, products.Select(p => p.Name).OrderBy(n => n).ToArray());
                Assert.True(products.Single(p => p.UpgradeCode == compare).WantToInstall);
                Assert.False(products.Single(p => p.UpgradeCode == prompt).WantToInstall);
                // Nothing of the bundle is installed on this machine.
                Assert.Empty(new ZalriLio.Installer.Adapter.InstalledProductsProvider(products).GetInstalledProducts());
            }
            finally
            {
                Environment.CurrentDirectory = before;
            }
        }

        [Fact]
        public void FileHoldingAnotherTypeIsRefused()
        {
            var path = Path.Combine(m_Dir, ToolbeltProject.DefaultFileName());
            using (var stream = File.Create(path))
            {
                new BinaryFormatter().Serialize(stream, new System.Collections.ArrayList { "x" });
            }

            Assert.Throws<SerializationException>(() => ToolbeltProject.LoadFromDisk(path));
        }

        [Fact]
        public void ProjectWithoutAPathIsRefused()
        {
            Assert.Throws<ZalriLioInstallerException>(() => ToolbeltProject.LoadFromDisk(""));
            Assert.Throws<ZalriLioInstallerException>(() => new ToolbeltProject(null, new IToolbeltProjectItem[0], "t", new byte[0]).SaveToDisk());
        }
    }
}
