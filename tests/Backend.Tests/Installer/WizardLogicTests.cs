using System;
using System.Linq;
using ZalriLio.Installer.Model;
using ZalriLio.Installer.Model.Interfaces;
using ZalriLio.Installer.Model.Product;
using ZalriLio.Installer.UI.Logic;
using Xunit;

namespace Backend.Tests.Installer
{
    public class WizardLogicTests
    {
        // Free space per drive as the host would report it; counts how often it is asked.
        class Drives : IDiskSpaceFinder
        {
            public int Asked;

            public long FindAvailableSpace(Volume volume)
            {
                Asked++;
                return volume.Path == "C:\\" ? 1000 : 1L << 40;
            }

            public Volume GetVolume(string path) => new Volume(path.Substring(0, 3));
        }

        class Validator : IPathValidator
        {
            public PathValidity Validate(IInstallPath path) =>
                path.Path.IndexOf('|') >= 0 ? PathValidity.HasInvalidCharacters : PathValidity.Valid;
        }

        static IRequestedInstall Request(string name, string folder, long size) =>
            new RequestedInstall(
                new AvailableProduct(new GuidProductIdentifier(Guid.NewGuid()), name, new Version(1, 0), "", null, null, null, installSize: size),
                new InstallOptions(new DirectInstallPath(folder), null));

        [Fact]
        public void InstallFolderStepWarnsWhenTheProductsDoNotFitOnTheirDrive()
        {
            var drives = new Drives();
            var checker = new DiskSpaceChecker(drives, new Validator());

            var warnings = checker.Check(new[]
            {
                Request("Compare", "C:\\Tools\\Compare", 600),
                Request("Prompt", "C:\\Tools\\Prompt", 600),
                Request("Monitor", "D:\\Tools\\Monitor", 600),
            }, InstallLocationPickingMethod.SpecifiedForEachProduct).ToList();

            Assert.Single(warnings);
            Assert.True(warnings[0].BlocksInstall);

            // The free space is asked once per drive and then kept for a moment.
            checker.Check(new[] { Request("Compare", "C:\\Tools\\Compare", 10) }, InstallLocationPickingMethod.DefaultApplicationDirectory).ToList();
            Assert.Equal(2, drives.Asked);
        }

        [Fact]
        public void FolderWithInvalidCharactersIsLeftToThePathCheck()
        {
            var checker = new DiskSpaceChecker(new Drives(), new Validator());

            var warnings = checker.Check(new[] { Request("Compare", "C:\\Tools|Compare", 1L << 50) },
                InstallLocationPickingMethod.SpecifiedForEachProduct);

            Assert.Empty(warnings);
        }

        [Fact]
        public void InstallFolderIsCheckedForLengthAndCharacters()
        {
            var validator = new ZalriLio.Installer.Adapter.PathValidator();

            Assert.Equal(PathValidity.HasInvalidCharacters, validator.Validate(new DirectInstallPath("C:\\Tools|Compare")));
            Assert.Equal(PathValidity.TooLong, validator.Validate(new DirectInstallPath("C:\\" + new string('a', 300))));
            // The root of a combined path is checked first, on its own.
            Assert.Equal(PathValidity.HasInvalidCharacters,
                validator.Validate(new CombinedInstallPath("C:\\To|ols", "Compare")));
        }
    }
}
