extern alias SchemaCompare;
using System;
using System.CodeDom.Compiler;
using System.IO;
using System.Linq;
using Microsoft.CSharp;
using Xunit;
using ZalriLio.DalbeBex.Engine;
using ZalriLio.DalbeBex.Engine.ReadFromFolder;
using Program = SchemaCompare::ZalriLio.DalbeBex.CommandLine.Program;
using Parameters = ZalriLio.Shared.Utils.CommandLine.Parameters;

namespace Backend.Tests
{
    /// <summary>
    /// A scripts folder's CLR assemblies that reference each other (073's second pass): created in
    /// the order of their references by the command-line schema compare (072), and synchronized.
    /// </summary>
    [Collection("Console")]
    public class SchemaCompareClrAssemblyTests
    {
        [Fact]
        public void AnAssemblyIsCreatedAfterTheAssemblyItReferences()
        {
            var root = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
            try
            {
                Directory.CreateDirectory(Path.Combine(root, "shop1"));
                Directory.CreateDirectory(Path.Combine(root, "shop2"));
                var bases = Compile(root, "Base", "public class Base { public static int Two() { return 2; } }");
                var user = Compile(root, "User", "public class User { public static int Four() { return Base.Two() * 2; } }", Path.Combine(root, "Base.dll"));
                // [AUser] references [ZBase]: first in the file and by name, last to be created.
                File.WriteAllText(Path.Combine(root, "shop1", "assemblies.sql"), "CREATE ASSEMBLY [AUser] AUTHORIZATION [dbo] FROM 0x" + user + " WITH PERMISSION_SET=SAFE\nGO\n" +
                    "CREATE ASSEMBLY [ZBase] AUTHORIZATION [dbo] FROM 0x" + bases + " WITH PERMISSION_SET=SAFE\nGO\n");
                var script = Path.Combine(root, "new.sql");
                Run(root, "/scriptfile:" + script);
                var text = File.ReadAllText(script);
                Assert.True(text.IndexOf("CREATE ASSEMBLY [ZBase]", StringComparison.Ordinal) < text.IndexOf("CREATE ASSEMBLY [AUser]", StringComparison.Ordinal));
                // Synchronized into the empty folder (its hex broken over lines by backslashes), both read back.
                Run(root, "/synchronize");
                using (var synchronized = new Database())
                {
                    synchronized.Register(Path.Combine(root, "shop2"), new ScriptDatabaseInformation());
                    Assert.Equal(new[] { "[AUser]", "[ZBase]" }, synchronized.Assemblies.Select(a => a.FullyQualifiedName).OrderBy(n => n));
                }
                Directory.Delete(Path.Combine(root, "shop2"), true);
                Directory.CreateDirectory(Path.Combine(root, "shop2"));
                // Against a folder whose [ZBase] differs, the assembly is altered.
                File.WriteAllText(Path.Combine(root, "shop2", "assemblies.sql"), "CREATE ASSEMBLY [ZBase] AUTHORIZATION [dbo] FROM 0x" +
                    Compile(Directory.CreateDirectory(Path.Combine(root, "v3")).FullName, "Base", "public class Base { public static int Two() { return 3; } }") + " WITH PERMISSION_SET=SAFE\nGO\n");
                Run(root, "/scriptfile:" + script + "2");
                Assert.Contains("ALTER ASSEMBLY [ZBase]", File.ReadAllText(script + "2"));
            }
            finally
            {
                Directory.Delete(root, true);
            }
        }

        private static void Run(string root, string switches)
        {
            using (var controller = new CompareController(new Project { DataSource1 = new FolderDataSource(Path.Combine(root, "shop1")) { DatabaseName = "shop1" }, DataSource2 = new FolderDataSource(Path.Combine(root, "shop2")) { DatabaseName = "shop2" } }) { Parameters = Parse(switches) })
            {
                Exception failure = null;
                controller.AddTasks(1 | 2 | 4 | 16 | 32);
                controller.AddTasks(2688);
                var result = controller.RunPendingTasks((sender, e) => failure = e.WorkerException);
                Assert.True(failure == null, failure?.ToString());
                Assert.Equal(ZalriLio.Shared.Utils.ProgressTasks.ProgressExecResult.Completed, result);
            }
        }

        /// <summary>
        /// A tiny real assembly built by the C# compiler, as hex.
        /// </summary>
        private static string Compile(string folder, string name, string code, params string[] references)
        {
            using (var compiler = new CSharpCodeProvider())
            {
                var parameters = new CompilerParameters(references, Path.Combine(folder, name + ".dll"));
                Assert.False(compiler.CompileAssemblyFromSource(parameters, code).Errors.HasErrors);
                return BitConverter.ToString(File.ReadAllBytes(parameters.OutputAssembly)).Replace("-", "");
            }
        }

        private static Parameters Parse(params string[] args)
        {
            using (var spec = typeof(Program).Assembly.GetManifestResourceStream("SchemaCompareCommandLine.xml"))
                return ZalriLio.Shared.Utils.CommandLine.CommandLine.ParseCommandLine(spec, args, false, false);
        }
    }
}
