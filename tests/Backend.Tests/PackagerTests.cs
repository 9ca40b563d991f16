using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Resources;
using System.Runtime.Serialization;
using Xunit;
using ZalriLio.Shared.Utils.IO;
using ZalriLio.SQLPackager.Engine;

namespace Backend.Tests
{
    /// <summary>
    /// The packager. Its constructor checks the licence (in force: no licence is had here), so the
    /// jobs' tests make the engine without its constructor, holding what Init sets after the check.
    /// </summary>
    public class PackagerTests
    {
        const string Script = "CREATE TABLE t (a int)\nGO\nINSERT INTO t VALUES (1)\nGO\nSELECT 1; SELECT 2\n";
        const string Runner = "using System; using System.Resources; class P { static void Main() { var rm = new ResourceManager(\"__TEMPLATE_PROJECTNAME__.__TEMPLATE_RESFILENAMEPREFIX__1\", typeof(P).Assembly); for (int i = 1; i <= int.Parse(rm.GetString(\"__TEMPLATE_RESBATCHCOUNT__\")); i++) Console.WriteLine(rm.GetString(\"__TEMPLATE_RESBATCH__\" + i)); } }";

        class ScriptLines : ICommandBlockSource
        {
            public IEnumerable<string> NextBlock => Script.Split('\n');
            public IList<string> RepeatingCommands => new List<string>();
        }

        static PackagerEngine Engine(string folder, OutputType type, string runner)
        {
            string template = Path.Combine(folder, "template"), output = Path.Combine(folder, "out");
            Directory.CreateDirectory(template);
            Directory.CreateDirectory(output);
            File.WriteAllText(Path.Combine(template, "Runner.csproj"), "<Project xmlns=\"http://schemas.microsoft.com/developer/msbuild/2003\"><ItemGroup><Reference Include=\"System\" /></ItemGroup></Project>");
            File.WriteAllText(Path.Combine(template, "Program.cs"), runner);
            File.WriteAllText(Path.Combine(folder, "script.sql"), Script);
            var engine = (PackagerEngine)FormatterServices.GetUninitializedObject(typeof(PackagerEngine));
            var fields = new Hashtable { { "_templateFolder", template }, { "_output", output }, { "_packageName", "Pkg" }, { "_sourceFilename", Path.Combine(folder, "script.sql") },
                { "_outputType", type }, { "_properties", new Hashtable() }, { "_tempfiles", new TemporaryFileManager("PE") }, { "_projects", new ArrayList() },
                { "_intermediateResources", new ArrayList() }, { "_projectSubFile", "Runner.csproj" }, { "_buildingDir", Path.GetTempPath() }, { "_initialized", true } };
            foreach (DictionaryEntry f in fields)
                typeof(PackagerEngine).GetField((string)f.Key, BindingFlags.NonPublic | BindingFlags.Instance).SetValue(engine, f.Value);
            engine.AddProperty(PackagerEngine.PROPERTY_PACKAGEWITHCOMPRESSION, "False");
            return engine;
        }

        [Fact]
        public void AScriptIsCutAtEachStatementAndEachGo()
        {
            var pieces = new BlockReader(new ScriptLines()).NextBlock.Select(p => p.Trim()).Where(p => p.Length > 0);
            Assert.Equal(new[] { "CREATE TABLE t (a int)", "GO", "INSERT INTO t VALUES (1)", "GO", "SELECT 1", "; SELECT 2" }, pieces);
        }

        [Fact]
        public void AScriptIsPackagedIntoAnExecutableAndAProjectHoldingItsBatches()
        {
            string folder = Path.Combine(Path.GetTempPath(), "pack" + Guid.NewGuid().ToString("N"));
            Engine(folder, OutputType.Executable, Runner).Package();
            var run = Process.Start(new ProcessStartInfo("mono", Path.Combine(folder, "out", "Pkg.exe")) { UseShellExecute = false, RedirectStandardOutput = true });
            Assert.Equal("CREATE TABLE t (a int)\nINSERT INTO t VALUES (1)\nSELECT 1; SELECT 2\n", run.StandardOutput.ReadToEnd().Replace("\r", ""));

            Engine(folder + "p", OutputType.Project, Runner).Package();
            string project = Path.Combine(folder + "p", "out", "Pkg");
            Assert.Contains("Include=\"SQL\\Package1.resx\"", File.ReadAllText(Path.Combine(project, "Pkg.csproj")));
            var batches = new ResXResourceReader(Directory.GetFiles(project, "*Package1.resx").Single()).Cast<DictionaryEntry>().ToDictionary(e => (string)e.Key, e => (string)e.Value);
            Assert.Equal("3", batches["BatchCount"]);
            Assert.Equal("INSERT INTO t VALUES (1)", batches["Batch2"]);

            var mistake = Assert.Throws<PackagerException>(() => Engine(folder + "x", OutputType.Executable, Runner.Replace("int.Parse", "int.Prase")).Package());
            Assert.Contains("Prase", mistake.Message);
        }

        [Fact]
        public void TemplateCodeWithOnlyAWarningIsStillPackaged()
        {
            string folder = Path.Combine(Path.GetTempPath(), "pack" + Guid.NewGuid().ToString("N"));
            Engine(folder, OutputType.Executable, Runner.Replace("static void Main() {", "static void Main() { int unused = 0;")).Package();
            Assert.True(File.Exists(Path.Combine(folder, "out", "Pkg.exe")));
        }

        [Fact]
        public void AnEngineCanPackageASecondTime()
        {
            string folder = Path.Combine(Path.GetTempPath(), "pack" + Guid.NewGuid().ToString("N"));
            var engine = Engine(folder, OutputType.Executable, Runner);
            engine.Package();
            File.Delete(Path.Combine(folder, "out", "Pkg.exe"));
            engine.Package();
            Assert.True(File.Exists(Path.Combine(folder, "out", "Pkg.exe")));
        }

        [Fact]
        public void PackageNamesAreValidatedAndPackageFilesRecognisedAndDeleted()
        {
            Assert.True(PackagerEngine.IsValidPackageName("Pkg_1"));
            Assert.False(PackagerEngine.IsValidPackageName("1Pkg"));

            string folder = Path.Combine(Path.GetTempPath(), "pack" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);
            foreach (string name in new[] { "Pkg.exe", "PkgStore2.dll", "PkgStoreX.dll", "Other.exe" })
                File.WriteAllText(Path.Combine(folder, name), "");
            Assert.Equal(new[] { "Pkg.exe", "PkgStore2.dll" }, Directory.GetFiles(folder).Select(Path.GetFileName).Where(f => PackagerEngine.IsFileFromPackage("Pkg", f)).OrderBy(f => f));
            PackagerEngine.DeletePackageFiles(folder, "Pkg");
            Assert.Equal(new[] { "Other.exe" }, Directory.GetFiles(folder).Select(Path.GetFileName));
        }

        [Fact]
        public void WithoutAnActivatedLicenceTheEngineShowsItsLicenceFormAndStops()
        {
            // No activation is good without its checked key, so the loader opens its licence form;
            // Exit ends the check and the engine gets no licence. A hand-made stored trial is
            // withdrawn like a stored activation: its trial is over, so the form can't be skipped.
            string key = ZalriLio.Licensing.Client.Licence.GetStoreKey("SQL Toolkit", 5, 0);
            Microsoft.Win32.Registry.LocalMachine.DeleteSubKeyTree(key, false);
            try
            {
                Assert.True(ExitLicenceForm(() => new PackagerEngine()));
                using (var store = Microsoft.Win32.Registry.LocalMachine.CreateSubKey(key))
                    store.SetValue("SQL Toolkit", ZalriLio.Licensing.Client.Licence.CreateLicence("SQL Toolkit", 8, "", "", 5, 0, DateTime.UtcNow, "SQL Toolkit").ToBytes("SQL Toolkit"));
                Assert.False(ExitLicenceForm(() => new PackagerEngine()));
            }
            finally
            {
                Microsoft.Win32.Registry.LocalMachine.DeleteSubKeyTree(key, false);
            }
        }

        /// <summary>Clicks Exit on the licence form once it shows; says whether it could be skipped.</summary>
        static bool ExitLicenceForm(Action start)
        {
            bool? skippable = null;
            using (var timer = new System.Windows.Forms.Timer { Interval = 100 })
            {
                timer.Tick += (s, e) =>
                {
                    var form = System.Windows.Forms.Application.OpenForms.OfType<LicenseLoader>().FirstOrDefault();
                    if (form == null || skippable != null)
                        return;
                    skippable = form.skipButton.Enabled;
                    ((System.Windows.Forms.Button)form.Controls["cmdExit"]).PerformClick();
                };
                timer.Start();
                Assert.Throws<System.ComponentModel.LicenseException>(() => start());
            }
            return skippable.Value;
        }
    }
}
