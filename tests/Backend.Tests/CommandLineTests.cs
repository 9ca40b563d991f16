extern alias SchemaCompare;
using System;
using System.IO;
using System.Linq;
using Xunit;
using ZalriLio.DalbeBex.Engine;
using ZalriLio.DalbeBex.Engine.ReadFromFolder;
using ZalriLio.Shared.Utils.CommandLine;
using Program = SchemaCompare::ZalriLio.DalbeBex.CommandLine.Program;
using Parameters = ZalriLio.Shared.Utils.CommandLine.Parameters;

namespace Backend.Tests
{
    /// <summary>
    /// The command-line schema compare (072): the differences of two scripts folders, as its
    /// DifferencePrinter prints them.
    /// </summary>
    [Collection("Console")]
    public class CommandLineTests
    {
        [Fact]
        public void TheDifferencesOfTwoScriptsFoldersArePrinted()
        {
            var root = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
            var output = new System.IO.StringWriter();
            var console = Console.Out;
            try
            {
                var db1 = RegisterFolder(Path.Combine(root, "shop1"), "CREATE TABLE dbo.Orders (id INT NOT NULL, total MONEY NULL)\nGO\nCREATE TABLE dbo.Customers (id INT NOT NULL)\nGO\n");
                var db2 = RegisterFolder(Path.Combine(root, "shop2"), "CREATE TABLE dbo.Orders (id INT NOT NULL)\nGO\n");
                Console.SetOut(output);
                new DifferencePrinter(ZalriLio.DalbeBex.Engine.Options.Default).PrintDifferences(db1, db2, db1.CompareWith(db2), false);

                var lines = output.ToString().Split('\n');
                Assert.Contains("DB1 = shop1, DB2 = shop2", lines[0]);
                Assert.Contains(lines, line => line.Contains("[dbo].[Orders]") && line.Contains("<>  <>"));
                Assert.Contains(lines, line => line.Contains("[dbo].[Customers]"));
            }
            finally
            {
                Console.SetOut(console);
                Directory.Delete(root, true);
            }
        }

        [Fact]
        public void AFilterFileSavedAndLoadedBackSelectsTheDifferences()
        {
            var root = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
            try
            {
                RegisterFolder(Path.Combine(root, "shop1"), "CREATE TABLE dbo.Orders (id INT NOT NULL)\nGO\nCREATE VIEW dbo.AllOrders AS SELECT id FROM dbo.Orders\nGO\n").Dispose();
                RegisterFolder(Path.Combine(root, "shop2"), "CREATE TABLE dbo.Other (id INT NOT NULL)\nGO\n").Dispose();
                var filter = new ZalriLio.DalbeBex.Engine.Filter.DifferenceFilter();
                filter.SetObjectTypeExclude(ObjectType.View);
                var file = Path.Combine(root, "noviews.scpf");
                Assert.True(new FilterDefinition("No views", filter).Save(file));

                using (var controller = new CompareController(NewProject(root)) { Parameters = Parse("/filter:" + file) })
                {
                    controller.AddTasks(1 | 2 | 4 | 16 | 32);
                    Assert.Equal(ZalriLio.Shared.Utils.ProgressTasks.ProgressExecResult.Completed, controller.RunPendingTasks(null));
                    Assert.True(controller.Differences.Single(d => d.Name == "[dbo].[Orders]").Selected);
                    Assert.False(controller.Differences.Single(d => d.Name == "[dbo].[AllOrders]").Selected);
                }
                // A file that is not a filter is refused as corrupt.
                File.WriteAllText(file, "not a filter");
                ExitCode.ResetLock();
                Assert.Throws<FatalExecutionException>(() => ZalriLio.DalbeBex.CommandLine.CommandProcessor.LoadDifferenceFilter(file));
                Assert.Equal(ExitCodes.DataError, ExitCode.Value);
            }
            finally
            {
                ExitCode.ResetLock();
                Directory.Delete(root, true);
            }
        }

        [Fact]
        public void TheOptionsSwitchPicksTheComparisonOptions()
        {
            const string spec = "<commandLine xmlns=\"http://www.zalrilio.com/CommandLine/CommandLineMetaDefinition.xsd\" name=\"t\"><product>t</product><copyright></copyright><command>t</command><description>t</description>"
                + "<argument name=\"options\" alias=\"o\" values=\"single\" valueDisplayName=\"list\"><shortDescription>The options.</shortDescription></argument></commandLine>";
            Func<string[], ZalriLio.DalbeBex.Engine.Options> resolve = args =>
            {
                using (var stream = new MemoryStream(System.Text.Encoding.UTF8.GetBytes(spec)))
                    return new ZalriLio.DalbeBex.CommandLine.OptionsResolver().ResolveOptions(
                        ZalriLio.Shared.Utils.CommandLine.CommandLine.ParseCommandLine(stream, args, false, false), ZalriLio.DalbeBex.Engine.Options.Default);
            };
            Assert.Equal(ZalriLio.DalbeBex.Engine.Options.Default, resolve(new string[0]));
            Assert.Equal(ZalriLio.DalbeBex.Engine.Options.Default | ZalriLio.DalbeBex.Engine.Options.NoTransactions, resolve(new[] { "/options:Default,NoTransactions" }));
            // Without Default the list starts from no options; an unknown name is skipped.
            Assert.Equal(ZalriLio.DalbeBex.Engine.Options.IgnoreUsers, resolve(new[] { "/options:IgnoreUsersPermissionsAndRoleMemberships,NoSuchOption" }));
        }

        [Fact]
        public void AnExcludeRuleDeselectsTheMissingObjects()
        {
            const string spec = "<commandLine xmlns=\"http://www.zalrilio.com/CommandLine/CommandLineMetaDefinition.xsd\" name=\"t\"><product>t</product><copyright></copyright><command>t</command><description>t</description>"
                + "<argument name=\"exclude\" type=\"compound\" values=\"single\" occurrences=\"multi\" delimiter=\":\" valueDisplayName=\"rule\"><shortDescription>Excludes.</shortDescription>"
                + "<compoundDefinition><subType type=\"string\" display=\"type\"/><subType type=\"string\" display=\"name\"/></compoundDefinition></argument></commandLine>";
            var root = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
            try
            {
                var db1 = RegisterFolder(Path.Combine(root, "a"), "CREATE TABLE dbo.Orders (id INT NOT NULL, total MONEY NULL)\nGO\nCREATE TABLE dbo.Customers (id INT NOT NULL)\nGO\n");
                var db2 = RegisterFolder(Path.Combine(root, "b"), "CREATE TABLE dbo.Orders (id INT NOT NULL)\nGO\n");
                var differences = db1.CompareWith(db2);
                ZalriLio.Shared.Utils.CommandLine.Parameters parameters;
                using (var stream = new MemoryStream(System.Text.Encoding.UTF8.GetBytes(spec)))
                    parameters = ZalriLio.Shared.Utils.CommandLine.CommandLine.ParseCommandLine(stream, new[] { "/exclude:missing,identical" }, false, false);
                parameters.InitRules(new DifferenceRuleFactory(), new DifferenceRuleMatcherFactory(false));

                Assert.True(parameters.Rules.ShouldInclude("difference", "difference", differences.Single(d => d.Name == "[dbo].[Orders]")));
                Assert.False(parameters.Rules.ShouldInclude("difference", "difference", differences.Single(d => d.Name == "[dbo].[Customers]")));
                // Identical objects can't be excluded: the comparison needs them to find renames.
                Assert.True(parameters.Rules.ShouldInclude("difference", "difference", db1.CompareWith(db1).First()));
            }
            finally
            {
                Directory.Delete(root, true);
            }
        }

        [Fact]
        public void AProjectFileIsLoadedAndItsDifferencesReportedAsXml()
        {
            var root = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
            try
            {
                var db1 = RegisterFolder(Path.Combine(root, "shop1"), "CREATE TABLE dbo.Orders (id INT NOT NULL, total MONEY NULL)\nGO\n");
                var db2 = RegisterFolder(Path.Combine(root, "shop2"), "CREATE TABLE dbo.Orders (id INT NOT NULL)\nGO\n");
                var file = Path.Combine(root, "shop.scp");
                new Project { DataSource1 = new FolderDataSource(Path.Combine(root, "shop1")), DataSource2 = new FolderDataSource(Path.Combine(root, "shop2")) }.SaveToDisk(file);

                var project = CompareHelpers.LoadProject(file);
                var xml = new System.IO.StringWriter();
                using (var writer = System.Xml.XmlWriter.Create(xml))
                    Assert.True(new ReportGenerator(project, db1.CompareWith(db2), project.ComparisonOptions) { Writer = writer, IncludeUnselected = true }.RunXml());

                var report = System.Xml.Linq.XDocument.Parse(xml.ToString());
                Assert.Equal("1to2", report.Root.Attribute("direction").Value);
                Assert.All(report.Descendants("datasource"), e => Assert.Equal("folder", e.Attribute("type").Value));
                Assert.Contains(report.Descendants("difference"), e => e.Attribute("status").Value == "different" && e.Attribute("fqn").Value.EndsWith("[dbo].[Orders]"));
                // A source-controlled database against a SQL Change Automation project saves and loads back.
                new Project { DataSource1 = new SourceControlDataSource { ScriptFolderLocation = new ZalriLio.DalbeBex.Engine.Migrations.ScriptsFolderLocation("<repo/>", "shop"), VersionType = ZalriLio.DalbeBex.Engine.Migrations.VersionType.Specific, SpecificVersion = "42" },
                              DataSource2 = new ZalriLio.DalbeBex.Engine.UIProject.UIProject.ScaDataSource(null, "shop.sqlproj") }.SaveToDisk(file);
                project = CompareHelpers.LoadProject(file);
                Assert.Equal("<repo/>", ((SourceControlDataSource)project.DataSource1).ScriptFolderLocation.Xml);
                Assert.Equal("shop.sqlproj", ((ZalriLio.DalbeBex.Engine.UIProject.UIProject.ScaDataSource)project.DataSource2).ProjectFilePath);
                // A project file that is not there is refused.
                Assert.ThrowsAny<Exception>(() => CompareHelpers.LoadProject(Path.Combine(root, "none.scp")));
            }
            finally
            {
                Directory.Delete(root, true);
            }
        }

        [Fact]
        public void ASnapshotIsMadeFromAScriptsFolder()
        {
            var root = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
            try
            {
                RegisterFolder(Path.Combine(root, "shop"), "CREATE TABLE dbo.Orders (id INT NOT NULL)\nGO\n").Dispose();
                var source = new FolderDataSource(Path.Combine(root, "shop"));
                var snapshot = Path.Combine(root, "shop.snp");
                new SnapshotDataSourceCreator().SaveSnapshot(snapshot, source, ZalriLio.DalbeBex.Engine.Options.Default);

                var loaded = new Database();
                loaded.LoadFromDisk(snapshot);
                Assert.Single(loaded.Tables);
                // A snapshot file needs the .snp extension.
                var e = Assert.Throws<ZalriLio.Shared.Utils.CommandLine.FatalExecutionException>(
                    () => new SnapshotDataSourceCreator().SaveSnapshot(Path.Combine(root, "shop.txt"), source, ZalriLio.DalbeBex.Engine.Options.Default));
                Assert.Contains("shop.txt", e.Message);
                Assert.Equal(ZalriLio.Shared.Utils.CommandLine.ExitCodes.FileNotFoundException_Failure, ZalriLio.Shared.Utils.CommandLine.ExitCode.Value);
            }
            finally
            {
                Directory.Delete(root, true);
            }
        }

        [Fact]
        public void HelpIsPrintedAndAWrongSwitchGivesTheUsageExitCode()
        {
            var output = new System.IO.StringWriter();
            var console = Console.Out;
            try
            {
                Console.SetOut(output);
                ExitCode.ResetLock();
                Assert.Equal(0, Program.Main(new[] { "/?" }));
                Assert.Contains("/scripts1:<folder>", output.ToString());
                ExitCode.ResetLock();
                Assert.Equal((int)ExitCodes.Usage, Program.Main(new[] { "/scripts1:a", "/nosuchswitch" }));
            }
            finally
            {
                Console.SetOut(console);
                ExitCode.ResetLock();
            }
        }

        [Fact]
        public void ACompareOfTwoScriptsFoldersStopsAtTheLicence()
        {
            var root = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
            try
            {
                RegisterFolder(Path.Combine(root, "a"), "CREATE TABLE dbo.Orders (id INT NOT NULL)\nGO\n").Dispose();
                RegisterFolder(Path.Combine(root, "b"), "CREATE TABLE dbo.Orders (id INT NULL)\nGO\n").Dispose();
                ExitCode.ResetLock();
                // No licence is stored and nothing starts a trial: the run is refused.
                Assert.Equal((int)ExitCodes.ZalriLio_InvalidLicence, Program.Main(new[] { "/scripts1:" + Path.Combine(root, "a"), "/scripts2:" + Path.Combine(root, "b") }));
                // A hand-made stored trial is refused too: no stored licence is good without its checked key.
                string key = ZalriLio.Licensing.Client.Licence.GetStoreKey("SQL Compare", 8, 0);
                using (var store = Microsoft.Win32.Registry.LocalMachine.CreateSubKey(key))
                    store.SetValue("SQL Compare", ZalriLio.Licensing.Client.Licence.CreateLicence("SQL Compare", 0, "", "", 8, 0, DateTime.UtcNow, "SQL Compare").ToBytes("SQL Compare"));
                ExitCode.ResetLock();
                Assert.Equal((int)ExitCodes.ZalriLio_InvalidLicence, Program.Main(new[] { "/scripts1:" + Path.Combine(root, "a"), "/scripts2:" + Path.Combine(root, "b") }));
                // Without a second data source the switches are refused before the licence.
                ExitCode.ResetLock();
                Assert.Equal((int)ExitCodes.Usage, Program.Main(new[] { "/scripts1:" + Path.Combine(root, "a") }));
            }
            finally
            {
                Microsoft.Win32.Registry.LocalMachine.DeleteSubKeyTree(ZalriLio.Licensing.Client.Licence.GetStoreKey("SQL Compare", 8, 0), false);
                ExitCode.ResetLock();
                Directory.Delete(root, true);
            }
        }

        [Fact]
        public void TheControllerComparesTwoScriptsFoldersAndPrintsTheDifferences()
        {
            var root = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
            var output = new System.IO.StringWriter();
            var console = Console.Out;
            try
            {
                RegisterFolder(Path.Combine(root, "shop1"), "CREATE TABLE dbo.Orders (id INT NOT NULL, total MONEY NULL)\nGO\nCREATE TABLE dbo.Customers (id INT NOT NULL)\nGO\n").Dispose();
                RegisterFolder(Path.Combine(root, "shop2"), "CREATE TABLE dbo.Orders (id INT NOT NULL)\nGO\n").Dispose();
                Exception failure = null;
                Console.SetOut(output);
                using (var controller = new CompareController(NewProject(root)) { Parameters = Parse("/exclude:missing", "/verbose") })
                {
                    controller.AddTasks(1 | 2 | 4 | 16 | 32);
                    Assert.Equal(ZalriLio.Shared.Utils.ProgressTasks.ProgressExecResult.Completed, controller.RunPendingTasks((sender, e) => failure = e.WorkerException));
                    Assert.Null(failure);
                    controller.RunComparison();
                    // The /exclude rule deselected the table only in shop1.
                    Assert.True(controller.Differences.Single(d => d.Name == "[dbo].[Orders]").Selected);
                    Assert.False(controller.Differences.Single(d => d.Name == "[dbo].[Customers]").Selected);
                }
                Assert.Contains(output.ToString().Split('\n'), line => line.Contains("[dbo].[Orders]") && line.Contains("<>  <>"));
                // /verbose prints each differing line too.
                Assert.Contains(output.ToString().Split('\n'), line => line.StartsWith(">> ") && line.Contains("[total]"));
                // A snapshot of shop2 compares as shop2 does; a snapshot file that is not there ends the run.
                var snapshot = Path.Combine(root, "shop2.snp");
                new SnapshotDataSourceCreator().SaveSnapshot(snapshot, new FolderDataSource(Path.Combine(root, "shop2")), ZalriLio.DalbeBex.Engine.Options.Default);
                foreach (var file in new[] { snapshot, snapshot + ".none.snp" })
                    using (var controller = new CompareController(new Project { DataSource1 = NewProject(root).DataSource1, DataSource2 = new SnapshotSource(file) }) { Parameters = Parse() })
                    {
                        controller.AddTasks(1 | 2 | 4 | 16 | 32);
                        failure = null;
                        controller.RunPendingTasks((sender, e) => failure = e.WorkerException);
                        if (file == snapshot)
                            Assert.Equal(DifferenceType.Different, controller.Differences.Single(d => d.Name == "[dbo].[Orders]").Type);
                        else
                            Assert.IsType<FatalExecutionException>(failure);
                    }
                // A scripts folder that is not there ends the run with the missing-input exit code.
                ExitCode.ResetLock();
                var processor = new ZalriLio.DalbeBex.CommandLine.CommandProcessor(Parse("/scripts1:" + Path.Combine(root, "shop1"), "/scripts2:" + Path.Combine(root, "none")));
                var loading = Assert.Throws<System.Reflection.TargetInvocationException>(() => processor.GetType().GetMethod("LoadProject", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).Invoke(processor, null));
                Assert.IsType<FatalExecutionException>(loading.InnerException);
                Assert.Equal(ExitCodes.NoInput, ExitCode.Value);
            }
            finally
            {
                Console.SetOut(console);
                ExitCode.ResetLock();
                ZalriLio.Shared.Utils.CommandLine.CommandLine.OperationMode = OperationMode.Normal;
                Directory.Delete(root, true);
            }
        }

        [Fact]
        public void TheControllerWritesTheSynchronizationScriptAndSynchronizesAScriptsFolder()
        {
            var root = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
            try
            {
                RegisterFolder(Path.Combine(root, "shop1"), "CREATE TABLE dbo.Orders (id INT NOT NULL, total MONEY NULL)\nGO\n").Dispose();
                RegisterFolder(Path.Combine(root, "shop2"), "CREATE TABLE dbo.Orders (id INT NOT NULL)\nGO\n").Dispose();
                var script = Path.Combine(root, "sync.sql");
                Exception failure = null;
                // The script that makes shop2 like shop1 (the folder-target tasks, 2688); the folder stays as it is.
                using (var controller = new CompareController(NewProject(root)) { Parameters = Parse("/scriptfile:" + script) })
                {
                    controller.AddTasks(1 | 2 | 4 | 16 | 32);
                    controller.AddTasks(2688);
                    Assert.Equal(ZalriLio.Shared.Utils.ProgressTasks.ProgressExecResult.Completed, controller.RunPendingTasks((sender, e) => failure = e.WorkerException));
                    Assert.Null(failure);
                }
                Assert.Contains("[total]", File.ReadAllText(script));
                Assert.DoesNotContain("total", File.ReadAllText(Path.Combine(root, "shop2", "schema.sql")));
                // An existing script file is not overwritten without /force.
                using (var controller = new CompareController(NewProject(root)) { Parameters = Parse("/scriptfile:" + script) })
                {
                    controller.AddTasks(1 | 2 | 4 | 16 | 32);
                    controller.AddTasks(2688);
                    controller.RunPendingTasks((sender, e) => failure = e.WorkerException);
                    Assert.IsType<FatalExecutionException>(failure);
                }
                // Then shop2's scripts folder is synchronized with shop1 (the folder-target tasks, 2688).
                // A read-only script file is not changed without /force.
                var target = new FileInfo(Path.Combine(root, "shop2", "schema.sql")) { IsReadOnly = true };
                ExitCode.ResetLock();
                using (var controller = new CompareController(NewProject(root)) { Parameters = Parse("/synchronize") })
                {
                    controller.AddTasks(1 | 2 | 4 | 16 | 32);
                    controller.AddTasks(2688);
                    controller.RunPendingTasks((sender, e) => failure = e.WorkerException);
                    Assert.IsType<FatalExecutionException>(failure);
                    Assert.Equal(ExitCodes.NoPermission, ExitCode.Value);
                }
                target.IsReadOnly = false;
                failure = null;
                using (var controller = new CompareController(NewProject(root)) { Parameters = Parse("/synchronize") })
                {
                    controller.AddTasks(1 | 2 | 4 | 16 | 32);
                    controller.AddTasks(2688);
                    Assert.Equal(ZalriLio.Shared.Utils.ProgressTasks.ProgressExecResult.Completed, controller.RunPendingTasks((sender, e) => failure = e.WorkerException));
                    Assert.Null(failure);
                }
                var shop1 = RegisterFolder(Path.Combine(root, "shop1"), null);
                var shop2 = RegisterFolder(Path.Combine(root, "shop2"), null);
                Assert.All(shop1.CompareWith(shop2), d => Assert.Equal(DifferenceType.Equal, d.Type));
            }
            finally
            {
                ExitCode.ResetLock();
                Directory.Delete(root, true);
            }
        }

        [Fact]
        public void TheComparisonIsReportedAsXmlHtmlAndExcel()
        {
            var root = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
            var console = Console.Out;
            try
            {
                RegisterFolder(Path.Combine(root, "shop1"), "CREATE TABLE dbo.Orders (id INT NOT NULL, total MONEY NULL)\nGO\n").Dispose();
                RegisterFolder(Path.Combine(root, "shop2"), "CREATE TABLE dbo.Orders (id INT NOT NULL)\nGO\n").Dispose();
                Console.SetOut(new System.IO.StringWriter());
                foreach (var report in new[] { Path.Combine(root, "report.xml"), Path.Combine(root, "report.html"), Path.Combine(root, "report.xls"), Path.Combine(root, "none", "report.xml") })
                    using (var controller = new CompareController(NewProject(root)) { Parameters = Parse("/report:" + report) })
                    {
                        controller.AddTasks(1 | 2 | 4 | 16 | 32);
                        controller.RunPendingTasks(null);
                        if (report.Contains("none"))
                        {
                            // A report in a folder that is not there ends the run with the input/output exit code.
                            ExitCode.ResetLock();
                            Assert.Throws<FatalExecutionException>(() => controller.RunComparison());
                            Assert.Equal(ExitCodes.IOError, ExitCode.Value);
                        }
                        else if (report.EndsWith(".html"))
                        {
                            // Simple HTML and Excel go through their stylesheets.
                            controller.RunComparison();
                            var html = File.ReadAllText(report);
                            Assert.Contains("<td>different</td>", html);
                            // Identical objects are left out without /includeIdentical.
                            Assert.DoesNotContain("db_owner", html);
                        }
                        else if (report.EndsWith(".xls"))
                        {
                            controller.RunComparison();
                            Assert.Contains(System.Xml.Linq.XDocument.Load(report).Descendants(), e => e.Value == "different");
                        }
                        else
                        {
                            controller.RunComparison();
                            var xml = System.Xml.Linq.XDocument.Load(report);
                            Assert.Contains(xml.Descendants("difference"), e => e.Attribute("status").Value == "different" && e.Attribute("fqn").Value.EndsWith("[dbo].[Orders]"));
                        }
                    }
            }
            finally
            {
                Console.SetOut(console);
                ExitCode.ResetLock();
                Directory.Delete(root, true);
            }
        }

        [Fact]
        public void TheComparisonIsReportedAsAnInteractivePage()
        {
            var root = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
            var console = Console.Out;
            try
            {
                RegisterFolder(Path.Combine(root, "shop1"), "CREATE TABLE dbo.Orders (id INT NOT NULL, total MONEY NULL)\nGO\n").Dispose();
                RegisterFolder(Path.Combine(root, "shop2"), "CREATE TABLE dbo.Orders (id INT NOT NULL)\nGO\n").Dispose();
                Console.SetOut(new System.IO.StringWriter());
                var report = Path.Combine(root, "report.html");
                using (var controller = new CompareController(NewProject(root)) { Parameters = Parse("/report:" + report, "/reporttype:Interactive") })
                {
                    controller.AddTasks(1 | 2 | 4 | 16 | 32);
                    controller.RunPendingTasks(null);
                    // The images are copied from Reporting/images beside the program (Application.StartupPath). Under
                    // the test runner that is the runner's own folder, which has none: after the page is written and its
                    // images folder made, the run ends with the input/output exit code.
                    ExitCode.ResetLock();
                    Assert.Throws<FatalExecutionException>(() => controller.RunComparison());
                    Assert.Equal(ExitCodes.IOError, ExitCode.Value);
                }
                // A click on a difference's row shows or hides its SQL; the row's marker is in report_images.
                var html = File.ReadAllText(report);
                Assert.Contains("<tr onclick=\"toggle('sql1')\"", html);
                Assert.Contains("<tr id=\"sql1\" style=\"display:none\">", html);
                Assert.Contains("[total]", html);
                Assert.Contains("<img src=\"report_images/expand.gif\"", html);
                Assert.True(Directory.Exists(Path.Combine(root, "report_images")));
            }
            finally
            {
                Console.SetOut(console);
                ExitCode.ResetLock();
                Directory.Delete(root, true);
            }
        }

        [Fact]
        public void AProjectsSavedSelectionsAreReplayedOntoTheDifferences()
        {
            var root = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
            try
            {
                RegisterFolder(Path.Combine(root, "shop1"), "CREATE TABLE dbo.Orders (id INT NOT NULL, total MONEY NULL)\nGO\nCREATE TABLE dbo.Customers (id INT NOT NULL)\nGO\n").Dispose();
                RegisterFolder(Path.Combine(root, "shop2"), "CREATE TABLE dbo.Orders (id INT NOT NULL)\nGO\n").Dispose();
                var saved = NewProject(root);
                saved.SelectedSyncObjects.AddObjectSelection("[dbo].[Orders]", ObjectType.Table, DifferenceType.Different, false);
                var file = Path.Combine(root, "shop.scp");
                saved.SaveToDisk(file);

                using (var controller = new CompareController(CompareHelpers.LoadProject(file)) { Parameters = Parse("/project:" + file) })
                {
                    controller.AddTasks(1 | 2 | 4 | 16 | 32);
                    Exception failure = null;
                    controller.RunPendingTasks((sender, e) => failure = e.WorkerException);
                    Assert.Null(failure);
                    Assert.False(controller.Differences.Single(d => d.Name == "[dbo].[Orders]").Selected);
                    Assert.True(controller.Differences.Single(d => d.Name == "[dbo].[Customers]").Selected);
                    Assert.False(controller.Project.Dirty);
                }
            }
            finally
            {
                Directory.Delete(root, true);
            }
        }

        private static Project NewProject(string root)
        {
            return new Project { DataSource1 = new FolderDataSource(Path.Combine(root, "shop1")) { DatabaseName = "shop1" }, DataSource2 = new FolderDataSource(Path.Combine(root, "shop2")) { DatabaseName = "shop2" } };
        }

        private static Parameters Parse(params string[] args)
        {
            using (var spec = typeof(Program).Assembly.GetManifestResourceStream("SchemaCompareCommandLine.xml"))
                return ZalriLio.Shared.Utils.CommandLine.CommandLine.ParseCommandLine(spec, args, false, false);
        }

        private static Database RegisterFolder(string folder, string script)
        {
            Directory.CreateDirectory(folder);
            if (script != null)
                File.WriteAllText(Path.Combine(folder, "schema.sql"), script);
            var database = new Database();
            database.Register(folder, new ScriptDatabaseInformation());
            return database;
        }
    }
}
