using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using ZalriLio.Installer.Adapter;
using ZalriLio.Installer.Model;
using ZalriLio.Installer.Model.Interfaces;
using ZalriLio.Installer.Model.Product;
using ZalriLio.Installer.UI.Logic;
using ZalriLio.InstallerEngine;
using ZalriLio.InstallerEngine.Interfaces;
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

        class Bundle : ZalriLio.Installer.Adapter.Interfaces.IProjectProvider
        {
            readonly Project m_Project;
            public Bundle(params IEngineProduct[] products) { m_Project = new Project(products, "Tools", new byte[0]); }
            public Project GetProject() => m_Project;
        }

        class Switches : ICommandLineParameters
        {
            public bool QuietMode { get; set; }
            public bool Extract => false;
            public string ExtractDir => null;
            public string LogFileName => null;
            public bool VerboseLog => false;
            public IDictionary<string, string> MsiParameters => new Dictionary<string, string>();
            public string CfuProduct => null;
            public bool IsCfuInstall => false;
            public bool SuppressChecks => false;
            public bool RemoveDownloadedInstallers => false;
            public IEnumerable<string> ProductsToInstall => null;
        }

        [Fact]
        public void RunningProgramsStepFindsTheProgramsOfTheRequestedProductsOnly()
        {
            // Both products name this test's own program as one to close before installing.
            var self = Path.GetFileName(Process.GetCurrentProcess().MainModule.FileName);
            var compare = new Product(new BundleProjectTests.Item("Compare", Guid.NewGuid(), self));
            var prompt = new Product(new BundleProjectTests.Item("Prompt", Guid.NewGuid(), self));
            Func<Product, IRequestedInstall> request = p => new RequestedInstall(
                new AvailableProduct(new GuidProductIdentifier(p.UpgradeCode), p.Name, new Version(1, 0), "", null, null, null), null);

            var finder = new RunningProgramsProvider(new Bundle(compare, prompt), new Switches());
            List<RunningProgram> found = null;
            RunningProgramsChecker checker = null;
            checker = new RunningProgramsChecker(finder.FindPrograms, p => { found = p.ToList(); checker.Stop(); }, new[] { request(compare) });
            checker.Start();
            Assert.Contains(found, p => p.ProcessId == Process.GetCurrentProcess().Id);
            Assert.Equal(found.Count, found.Select(p => p.ProcessId).Distinct().Count());

            // Only a requested product's programs count, and a quiet install checks none.
            Assert.Empty(new RunningProgramsProvider(new Bundle(prompt), new Switches()).FindPrograms(new[] { request(compare) }));
            Assert.Empty(new RunningProgramsProvider(new Bundle(compare), new Switches { QuietMode = true }).FindPrograms(new[] { request(compare) }));
        }

        [Fact]
        public void CopyLogAppendsTheInstallersLogToTheChosenFile()
        {
            var dir = Path.Combine(Path.GetTempPath(), "installer-log-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            var before = Environment.CurrentDirectory;
            Environment.CurrentDirectory = dir;
            try
            {
                // The installer logs to ZalriLio.Logfile.txt in its folder; /log names the copy.
                File.WriteAllText("ZalriLio.Logfile.txt", "++End Logging Internal\n");
                File.WriteAllText("setup.log", "earlier run\n");
                new CopyLogToFile().GenerateLogOutput(Path.Combine(dir, "setup.log"));
                Assert.Equal("earlier run\n++End Logging Internal\n", File.ReadAllText("setup.log"));

                // No /log: nothing is written anywhere.
                new CopyLogToFile().GenerateLogOutput(null);
                Assert.Equal(2, Directory.GetFiles(dir).Length);
            }
            finally
            {
                Environment.CurrentDirectory = before;
                Directory.Delete(dir, true);
            }
        }

        // Opens the help list's protected mouse-down handler to a plain press.
        class PressableList : ZalriLio.InstallerWizard.UI.InteractiveHelp.TextListControl
        {
            public void Press() => OnMouseDown(new System.Windows.Forms.MouseEventArgs(System.Windows.Forms.MouseButtons.Left, 1, 5, 5, 0));
        }

        [Fact]
        public void PressingTheHelpListRaisesMouseDownAndNoClick()
        {
            using (var list = new PressableList())
            {
                int downs = 0, clicks = 0;
                list.MouseDown += (s, e) => downs++;
                list.Click += (s, e) => clicks++;
                list.Press();
                Assert.Equal(1, downs);
                Assert.Equal(0, clicks);
            }
        }

        [Fact]
        public void WizardControlReportsAChildsFocusOnceAfterTheChildIsRemovedAndAddedAgain()
        {
            using (var host = new ZalriLio.InstallerWizard.UI.UserControlEx())
            using (var child = new System.Windows.Forms.TextBox())
            using (var removed = new System.Windows.Forms.TextBox())
            {
                int gained = 0;
                host.GainFocus += (s, e) => gained++;
                host.Controls.Add(child);
                host.Controls.Remove(child);
                host.Controls.Add(child);
                host.Controls.Add(removed);
                host.Controls.Remove(removed);

                var onGotFocus = typeof(System.Windows.Forms.Control).GetMethod("OnGotFocus", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic);
                onGotFocus.Invoke(child, new object[] { EventArgs.Empty });
                Assert.Equal(1, gained);
                // A child taken out of the control no longer speaks for it.
                onGotFocus.Invoke(removed, new object[] { EventArgs.Empty });
                Assert.Equal(1, gained);
            }
        }
    }
}
