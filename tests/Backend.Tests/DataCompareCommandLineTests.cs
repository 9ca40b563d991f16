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
    /// Issue 53: the command-line data compare (074, engine 075). The program stops at the licence
    /// (the stand-in refuses), so each job runs the processor's own steps behind it: the switches
    /// checked, the project loaded, its CommandProcessor2 made and the commands processed.
    /// </summary>
    [Collection("Console")]
    public class DataCompareCommandLineTests : IDisposable
    {
        private const string Insert = "INSERT INTO [dbo].[Customers] ([ID], [Name]) VALUES ";
        private readonly string root = Path.Combine(Path.GetTempPath(), "dccl-" + Guid.NewGuid().ToString("N"));
        private string output;

        public DataCompareCommandLineTests()
        {
            Folder("shop1", Insert + "(1, N'Ann')\r\n" + Insert + "(2, N'Bo')\r\n" + Insert + "(3, N'Cy')\r\n");
            Folder("shop2", Insert + "(1, N'Ann')\r\n" + Insert + "(2, N'Bob')\r\n" + Insert + "(4, N'Di')\r\n");
        }

        public void Dispose()
        {
            ExitCode.ResetLock();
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

        /// <summary>Job 1: the program itself checks the switches, then stops at the licence.</summary>
        [Fact]
        public void TheProgramChecksItsSwitchesThenStopsAtTheLicence()
        {
            ExitCode.ResetLock();
            Assert.Equal((int)ExitCodes.Usage, Program.Main(new[] { "/scripts1:" + In("shop1") }));
            ExitCode.ResetLock();
            Assert.Equal((int)ExitCodes.ZalriLio_InvalidLicence, Program.Main(new[] { "/scripts1:" + In("shop1"), "/scripts2:" + In("shop2") }));
        }

        /// <summary>Job 1: two scripts folders' rows compared and the differences table printed;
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
    }
}
