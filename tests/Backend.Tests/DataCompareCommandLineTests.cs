extern alias DataCompare;
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.ExceptionServices;
using Xunit;
using ZalriLio.DalbeBex.Engine.ReadFromFolder;
using ZalriLio.Shared.Utils.CommandLine;
using Program = DataCompare::ZalriLio.SQLDataCompare.CommandLine.Program;
using Processor = ZalriLio.SQLDataCompare.CommandLine.CommandProcessor;
using Parameters = ZalriLio.Shared.Utils.CommandLine.Parameters;

namespace Backend.Tests
{
    /// <summary>
    /// The command-line data compare (074, engine 075). The program stops at the licence
    /// (the stand-in refuses), so each job runs the processor's own steps behind it: the switches
    /// checked, the project loaded, its CommandProcessor2 made and the commands processed.
    /// </summary>
    [Collection("Console")]
    public class DataCompareCommandLineTests : IDisposable
    {
        private const string Insert = "INSERT INTO [dbo].[Customers] ([ID], [Name]) VALUES ";
        private const string I = "INSERT INTO [dbo].[Kinds] ([Id], [Blob]) VALUES ";
        private readonly string root = Path.Combine(Path.GetTempPath(), "dccl-" + Guid.NewGuid().ToString("N"));
        private string output;

        public DataCompareCommandLineTests()
        {
            Folder("shop1", Insert + "(1, N'Ann')\r\n" + Insert + "(2, N'Bo')\r\n" + Insert + "(3, N'Cy')\r\n");
            Folder("shop2", Insert + "(1, N'Ann')\r\n" + Insert + "(2, N'Bob')\r\n" + Insert + "(4, N'Di')\r\n");
        }

        /// <summary>Adds a table Orders to both folders, one order in each: shop1's is missing from shop2 and the other way round.</summary>
        private void AddOrders()
        {
            foreach (var shop in new[] { "shop1", "shop2" })
            {
                var folder = In(shop);
                File.WriteAllText(Path.Combine(folder, "Orders.sql"), "CREATE TABLE [dbo].[Orders] ([ID] INT NOT NULL PRIMARY KEY)\nGO\n");
                var info = new ScriptDatabaseInformation();
                File.WriteAllText(Path.Combine(folder, "Data", "dbo.Orders_Data.sql"), "INSERT INTO [dbo].[Orders] ([ID]) VALUES (" + (shop == "shop1" ? 10 : 20) + ")\r\n", info.TextEncoder);
                info.AddDataFileWritten("dbo.Customers_Data.sql");
                info.AddDataFileWritten("dbo.Orders_Data.sql");
                ZalriLio.DalbeBex.Engine.Registration.ReadFromFolder.FolderUtils.WriteDatabaseInformationFile(info, folder);
            }
        }

        private string Row(string table) => Lines.FirstOrDefault(l => l.Contains(table));

        public void Dispose()
        {
            ExitCode.ResetLock();
            ZalriLio.Shared.Utils.CommandLine.CommandLine.OperationMode = OperationMode.Normal;
            Directory.Delete(root, true);
        }

        private string Folder(string name, string rows)
        {
            var folder = Path.Combine(root, name);
            Directory.CreateDirectory(Path.Combine(folder, "Data"));
            File.WriteAllText(Path.Combine(folder, "Customers.sql"), "CREATE TABLE [dbo].[Customers] ([ID] INT NOT NULL PRIMARY KEY, [Name] NVARCHAR(20) NULL)\nGO\n" +
                "CREATE UNIQUE INDEX [IX_Name] ON [dbo].[Customers] ([Name])\nGO\n");
            // The folder's database information names its data file, as a scripts folder written by the tools does.
            var info = new ScriptDatabaseInformation();
            if (rows != null)
            {
                File.WriteAllText(Path.Combine(folder, "Data", "dbo.Customers_Data.sql"), rows, info.TextEncoder);
                info.AddDataFileWritten("dbo.Customers_Data.sql");
            }
            ZalriLio.DalbeBex.Engine.Registration.ReadFromFolder.FolderUtils.WriteDatabaseInformationFile(info, folder);
            return folder;
        }

        private string In(string name) => Path.Combine(root, name);

        private static Parameters Parse(params string[] args)
        {
            using (var spec = typeof(Program).Assembly.GetManifestResourceStream("DataCompareCommandLine.xml"))
                return ZalriLio.Shared.Utils.CommandLine.CommandLine.ParseCommandLine(spec, args, false, false);
        }

        /// <summary>CommandProcessor.Run after its licence prompt; the console output is kept in output.</summary>
        private ExitCodes Run(params string[] args)
        {
            ExitCode.ResetLock();
            var writer = new StringWriter();
            var console = Console.Out;
            var error = Console.Error;
            Console.SetOut(writer);
            Console.SetError(writer);
            try
            {
                using (var processor = new Processor(Parse(args)))
                {
                    try
                    {
                        Call(processor, "CheckAdvancedCmdLineDeps");
                        Call(processor, "LoadProject");
                        processor.SetSyncController((CommandProcessor2)Call(processor, "GetController", processor.Project));
                        processor.Controller.Parameters = processor.Parameters;
                        Call(processor, "ProcessCommands");
                    }
                    catch (CommandLineException e)
                    {
                        Logger.FatalError(e.Message);
                    }
                }
            }
            finally
            {
                Console.SetOut(console);
                Console.SetError(error);
                ZalriLio.Shared.Utils.CommandLine.CommandLine.Dispose();
            }
            output = writer.ToString();
            return ExitCode.Value;
        }

        private static object Call(object target, string method, params object[] args)
        {
            try
            {
                return target.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public).Invoke(target, args);
            }
            catch (TargetInvocationException e)
            {
                ExceptionDispatchInfo.Capture(e.InnerException).Throw();
                throw;
            }
        }

        private string[] Lines => output.Split('\n');

        /// <summary>The program itself checks the switches, then stops at the licence.</summary>
        [Fact]
        public void TheProgramChecksItsSwitchesThenStopsAtTheLicence()
        {
            ExitCode.ResetLock();
            Assert.Equal((int)ExitCodes.Usage, Program.Main(new[] { "/scripts1:" + In("shop1") }));
            ExitCode.ResetLock();
            Assert.Equal((int)ExitCodes.ZalriLio_InvalidLicence, Program.Main(new[] { "/scripts1:" + In("shop1"), "/scripts2:" + In("shop2") }));
        }

        /// <summary>Two scripts folders' rows compared and the differences table printed;
        /// identical data ends with exit 63; a folder that is not there with 66.</summary>
        [Fact]
        public void TwoScriptsFoldersAreComparedAndTheDifferencesTablePrinted()
        {
            var code = Run("/scripts1:" + In("shop1"), "/scripts2:" + In("shop2"));
            Assert.True(ExitCodes.OK == code, output);
            Assert.Contains(Lines, l => l.Contains("DB1 = shop1, DB2 = shop2"));
            var table = Lines.SkipWhile(l => !l.Contains("[dbo].[Customers]")).Take(3).ToArray();
            Assert.Contains("Table", table[0]);
            Assert.Contains("1  <>  <>", table[0]);
            Assert.Contains("1  >>", table[1]);
            Assert.Contains("1      <<", table[2]);

            Assert.Equal((ExitCodes)63, Run("/scripts1:" + In("shop1"), "/scripts2:" + In("shop1")));
            Assert.Contains("identical", output);
            Assert.Equal(ExitCodes.NoInput, Run("/scripts1:" + In("shop1"), "/scripts2:" + In("none")));
        }
    

        /// <summary>/exclude of a table pattern leaves the table out; /excludeColumns leaves the
        /// column out (Bo and Bob then match); /comparisonkeys compares by the named index (every
        /// name differs), and an index the table has not ends the run; /exclude:additional leaves the
        /// rows only in shop2 out.</summary>
        [Fact]
        public void TablesColumnsAndRowsAreFiltered()
        {
            AddOrders();
            var scripts = new[] { "/scripts1:" + In("shop1"), "/scripts2:" + In("shop2") };
            Assert.Equal(ExitCodes.OK, Run(scripts));
            Assert.NotNull(Row("[dbo].[Orders]"));
            Assert.Equal(ExitCodes.OK, Run(scripts.Concat(new[] { "/exclude:Table:Orders" }).ToArray()));
            Assert.Null(Row("[dbo].[Orders]"));
            Assert.Contains("1  <>  <>", Row("[dbo].[Customers]"));

            Assert.Equal(ExitCodes.OK, Run(scripts.Concat(new[] { "/excludeColumns:Customers:Name" }).ToArray()));
            Assert.Contains("1  >>", Row("[dbo].[Customers]"));
            Assert.DoesNotContain("<>", Row("[dbo].[Customers]"));

            Assert.Equal(ExitCodes.OK, Run(scripts.Concat(new[] { "/comparisonkeys:Customers:IX_Name" }).ToArray()));
            Assert.Contains("2  >>", Row("[dbo].[Customers]"));
            Assert.Equal(ExitCodes.FatalProcessingError, Run(scripts.Concat(new[] { "/comparisonkeys:Customers:IX_None" }).ToArray()));
            Assert.Contains("IX_None", output);

            Assert.Equal(ExitCodes.OK, Run(scripts.Concat(new[] { "/exclude:additional" }).ToArray()));
            Assert.DoesNotContain(Lines, l => l.Contains("<<"));
        }

        /// <summary>/export writes the summary and each table's rows as CSV; a folder that is
        /// not there is refused without /force.</summary>
        [Fact]
        public void TheResultsAreExportedAsCsv()
        {
            var export = Directory.CreateDirectory(In("export")).FullName;
            Assert.Equal(ExitCodes.OK, Run("/scripts1:" + In("shop1"), "/scripts2:" + In("shop2"), "/export:" + export));
            var summary = File.ReadAllLines(Path.Combine(export, "Summary.csv"));
            Assert.Contains("\"shop1 Only\"", summary[0]);
            Assert.Contains("\"Customers\"", summary[1]);
            var rows = File.ReadAllText(Path.Combine(export, "dbo.Customers.csv"));
            Assert.Contains("\"Bob\"", rows);
            Assert.Contains("\"Cy\"", rows);

            Assert.Equal(ExitCodes.FatalExecutionError, Run("/scripts1:" + In("shop1"), "/scripts2:" + In("shop2"), "/export:" + In("none")));
            Assert.Contains("does not exist", output);
        }

        /// <summary>/scriptfile writes the UPDATE, INSERT and DELETE that make shop2's data like
        /// shop1's and leaves shop2 as it is; the same file again needs /force.</summary>
        [Fact]
        public void TheSynchronizationScriptIsWritten()
        {
            var script = In("sync.sql");
            var scripts = new[] { "/scripts1:" + In("shop1"), "/scripts2:" + In("shop2"), "/scriptfile:" + script };
            Assert.Equal(ExitCodes.OK, Run(scripts));
            var sql = File.ReadAllText(script);
            Assert.Contains("UPDATE [dbo].[Customers] SET [Name]=N'Bo' WHERE [ID] = 2", sql);
            Assert.Contains("INSERT INTO [dbo].[Customers] ([ID], [Name]) VALUES (3, N'Cy')", sql);
            Assert.Contains("DELETE FROM [dbo].[Customers] WHERE [ID] = 4", sql);
            Assert.Contains("N'Bob'", File.ReadAllText(Path.Combine(In("shop2"), "Data", "dbo.Customers_Data.sql"), new ScriptDatabaseInformation().TextEncoder));
            Assert.Equal(ExitCodes.OutputFileExists, Run(scripts));
        }

        /// <summary>A project saved to a file with the user's table choices loads back through
        /// /project, compares its folders and replays the choices (Orders left out; a table that is
        /// gone gives a warning); a project file that is not there ends the run.</summary>
        [Fact]
        public void AProjectLoadsBackAndItsUserActionsAreReplayed()
        {
            AddOrders();
            var file = In("shop.sdc");
            var saved = new ZalriLio.DalbeBex.Engine.Project
            {
                DataSource1 = new ZalriLio.DalbeBex.Engine.FolderDataSource(In("shop1")),
                DataSource2 = new ZalriLio.DalbeBex.Engine.FolderDataSource(In("shop2"))
            };
            saved.DataSelectTableActions.Add(new ZalriLio.SQLDataCompare.Engine.SelectTableEvent(ZalriLio.SQLDataCompare.Engine.SelectTableEventAction.DeselectItem, "[dbo].[Orders]:[dbo].[Orders]"));
            saved.DataSelectTableActions.Add(new ZalriLio.SQLDataCompare.Engine.SelectTableEvent(ZalriLio.SQLDataCompare.Engine.SelectTableEventAction.DeselectItem, "[dbo].[Gone]:[dbo].[Gone]"));
            ProjectFileHelper.SaveProjectToPath(saved, file);
            Assert.Equal(ExitCodes.OK, Run("/project:" + file));
            Assert.True(Row("[dbo].[Orders]") == null, output);

            using (var controller = new CommandProcessor2(ProjectFileHelper.LoadProject(file)) { Parameters = Parse("/project:" + file) })
            {
                controller.AddTasks(1 | 2 | 4 | 16 | 32);
                Assert.Equal(ZalriLio.Shared.Utils.ProgressTasks.ProgressExecResult.Completed, controller.RunPendingTasks(null));
                Assert.False(controller.GetTableMappings().Cast<ZalriLio.SQLDataCompare.Engine.TableMapping>().Single(m => m.Obj1.Name == "Orders").Include);
                Assert.Single(controller.GetUserActionWarnings());
            }
            Assert.Equal(ExitCodes.NoInput, Run("/project:" + In("none.sdc")));
        }

        /// <summary>A project's folders are named as the switches name them, so /project with
        /// /scriptfile writes the script and /export heads the summary with the folder's name.</summary>
        [Fact]
        public void AProjectWritesTheScriptAndCsvAsTheSwitchesDo()
        {
            var file = In("shop.sdc");
            ProjectFileHelper.SaveProjectToPath(new ZalriLio.DalbeBex.Engine.Project
            {
                DataSource1 = new ZalriLio.DalbeBex.Engine.FolderDataSource(In("shop1")),
                DataSource2 = new ZalriLio.DalbeBex.Engine.FolderDataSource(In("shop2"))
            }, file);
            Assert.Equal(ExitCodes.OK, Run("/project:" + file, "/scriptfile:" + In("sync.sql")));
            Assert.Contains("UPDATE [dbo].[Customers] SET [Name]=N'Bo' WHERE [ID] = 2", File.ReadAllText(In("sync.sql")));
            var export = Directory.CreateDirectory(In("export")).FullName;
            Assert.Equal(ExitCodes.OK, Run("/project:" + file, "/export:" + export));
            Assert.Contains("\"shop1 Only\"", File.ReadLines(Path.Combine(export, "Summary.csv")).First());
        }

        /// <summary>/exportidenticaltables exports identical data instead of ending with exit 63.</summary>
        [Fact]
        public void IdenticalTablesAreExportedWhenAsked()
        {
            var export = Directory.CreateDirectory(In("export")).FullName;
            Assert.Equal(ExitCodes.OK, Run("/scripts1:" + In("shop1"), "/scripts2:" + In("shop1"), "/export:" + export, "/exportidenticaltables"));
            Assert.Contains("\"Customers\"", File.ReadAllLines(Path.Combine(export, "Summary.csv"))[1]);
        }

        /// <summary>/verbose is a switch of the program and prints what only verbose prints.</summary>
        [Fact]
        public void VerbosePrintsMore()
        {
            Assert.Equal(ExitCodes.OK, Run("/scripts1:" + In("shop1"), "/scripts2:" + In("shop2"), "/verbose"));
            Assert.Contains(Lines, l => l.Trim() == "OK");
        }

        /// <summary>With /synchronize: a scripts folder target takes the rows into its data file
        /// (Bob updated, Di deleted, Cy added; Ann's line as it was), so the two folders then hold the
        /// same data; a read-only data file is refused before any file is written.</summary>
        [Fact]
        public void AScriptsFolderTargetIsSynchronized()
        {
            var file = Path.Combine(In("shop2"), "Data", "dbo.Customers_Data.sql");
            File.SetAttributes(file, FileAttributes.ReadOnly);
            var code = Run("/scripts1:" + In("shop1"), "/scripts2:" + In("shop2"), "/synchronize");
            File.SetAttributes(file, FileAttributes.Normal);
            Assert.Equal(ExitCodes.FatalExecutionError, code);
            Assert.Contains("no files have been altered", output);
            Assert.Contains("N'Bob'", File.ReadAllText(file));
            Assert.Equal(ExitCodes.OK, Run("/scripts1:" + In("shop1"), "/scripts2:" + In("shop2"), "/synchronize"));
            var rows = File.ReadAllText(file, new ScriptDatabaseInformation().TextEncoder);
            Assert.Contains(Insert + "(1, N'Ann')", rows);
            Assert.Contains("N'Bo'", rows);
            Assert.Contains("N'Cy'", rows);
            Assert.DoesNotContain("N'Bob'", rows);
            Assert.DoesNotContain("N'Di'", rows);
            Assert.Equal((ExitCodes)63, Run("/scripts1:" + In("shop1"), "/scripts2:" + In("shop2")));
        }

        /// <summary>A binary value's hex digits are read in either case: capital, small and mixed
        /// digits are scripted with their own bytes, and folders differing only in the digits' case are identical,
        /// also with the binary column as comparison key (its index values sorted as bytes).</summary>
        [Fact]
        public void BinaryValuesAreReadWhateverTheCaseOfTheirHexDigits()
        {
            foreach (var (name, rows) in new[] { ("k1", "(1, 0xABCDEF)\r\n" + I + "(2, 0x0102ff)\r\n" + I + "(3, 0xaBcD0F)\r\n"),
                ("k2", "(1, 0xabcdef)\r\n" + I + "(2, 0x0102FF)\r\n" + I + "(3, 0xAbCd0f)\r\n"), ("k3", null) })
            {
                var folder = Folder(name, null);
                File.WriteAllText(Path.Combine(folder, "Kinds.sql"), "CREATE TABLE [dbo].[Kinds] ([Id] INT NOT NULL PRIMARY KEY, [Blob] VARBINARY(16) NULL)\nGO\nCREATE UNIQUE INDEX [IX_Blob] ON [dbo].[Kinds] ([Blob])\nGO\n");
                var info = new ScriptDatabaseInformation();
                if (rows != null)
                {
                    File.WriteAllText(Path.Combine(folder, "Data", "dbo.Kinds_Data.sql"), I + rows, info.TextEncoder);
                    info.AddDataFileWritten("dbo.Kinds_Data.sql");
                }
                ZalriLio.DalbeBex.Engine.Registration.ReadFromFolder.FolderUtils.WriteDatabaseInformationFile(info, folder);
            }
            Assert.Equal(ExitCodes.OK, Run("/scripts1:" + In("k1"), "/scripts2:" + In("k3"), "/scriptfile:" + In("k.sql")));
            var sql = File.ReadAllText(In("k.sql"));
            Assert.Contains(I + "(1, 0xabcdef)", sql);
            Assert.Contains(I + "(2, 0x0102ff)", sql);
            Assert.Contains(I + "(3, 0xabcd0f)", sql);
            Assert.Equal((ExitCodes)63, Run("/scripts1:" + In("k1"), "/scripts2:" + In("k2")));
            Assert.Equal((ExitCodes)63, Run("/scripts1:" + In("k1"), "/scripts2:" + In("k2"), "/comparisonkeys:Kinds:IX_Blob"));
        }

        /// <summary>/makescripts writes shop1 as a new scripts folder (its schema and database
        /// information), then compares shop1's rows with it and synchronizes them into it: the new
        /// folder then holds shop1's data. A source folder that is not there ends the run.</summary>
        [Fact]
        public void ADataSourceIsWrittenAsAScriptsFolder()
        {
            var made = In("made");
            Assert.Equal(ExitCodes.OK, Run("/scripts1:" + In("shop1"), "/makescripts:" + made));
            Assert.Contains("Creating migration SQL", output);
            Assert.Contains(Directory.GetFiles(made, "*.sql", SearchOption.AllDirectories), f => File.ReadAllText(f).Contains("CREATE TABLE [dbo].[Customers]"));
            Assert.Equal(ExitCodes.NoInput, Run("/scripts1:" + In("none"), "/makescripts:" + In("made2")));
            Assert.Equal((ExitCodes)63, Run("/scripts1:" + In("shop1"), "/scripts2:" + made));
        }
    }
}
