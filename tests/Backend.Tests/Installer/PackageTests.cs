using System;
using System.IO;
using ZalriLio.Installer.Adapter;
using ZalriLio.Installer.Model;
using ZalriLio.Installer.Model.Actions;
using ZalriLio.Installer.Model.Interfaces;
using ZalriLio.Installer.Model.Product;
using ZalriLio.InstallerEngine;
using Xunit;

namespace Backend.Tests.Installer
{
    // A product's package: its launch conditions are read from the package before the install,
    // and extract mode moves the package's folder to the folder picked.
    public class PackageTests : IDisposable
    {
        readonly string m_Dir = Path.Combine(Path.GetTempPath(), "installer-package-" + Guid.NewGuid().ToString("N"));

        public PackageTests()
        {
            Directory.CreateDirectory(Path.Combine(m_Dir, "Compare_x64_13.1"));
            File.WriteAllText(Path.Combine(m_Dir, "Compare_x64_13.1", "Compare.msi"), "not a package");
        }

        public void Dispose()
        {
            Directory.Delete(m_Dir, true);
        }

        [Fact]
        public void UnreadablePackageIsAWarningAndAnUnwritableExtractFolderFailsTheExtract()
        {
            // The package's launch conditions cannot be read (here: no Windows Installer), so the
            // requirement is unmet with the package error, as a warning; /suppresschecks skips it.
            var product = new Product(new BundleProjectTests.Item("Compare", Guid.NewGuid()));
            var launchConditions = new MsiRequirement(product, false);
            Assert.False(launchConditions.IsMet);
            Assert.Equal(RequirementType.Warning, launchConditions.Type);
            Assert.Equal("The installer package could not be read.", launchConditions.Description);
            Assert.True(new MsiRequirement(product, true).IsMet);

            // Extracting into a folder under a file fails before anything is moved.
            var blocked = Path.Combine(m_Dir, "Compare_x64_13.1", "Compare.msi", "out");
            var extractor = new MsiExtractor(Path.Combine(m_Dir, "Compare_x64_13.1", "Compare.msi"), blocked, null, new Version(13, 1));
            var result = extractor.Install(p => { }, new InstallOptions(new DirectInstallPath(blocked), null));
            Assert.Equal("You do not have permission to write to " + blocked + ".", ((InstallResultFailed)result).Information);
            Assert.True(File.Exists(Path.Combine(m_Dir, "Compare_x64_13.1", "Compare.msi")));
        }
    }
}
