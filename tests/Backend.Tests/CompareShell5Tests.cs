using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Xunit;
using ZalriLio.Compare.CommonUI.Interfaces.LexerService;
using ZalriLio.Compare.CommonUI.Shared.Model;
using ZalriLio.SqlServer.ConnectionControl.Containers;
using ZalriLio.SqlServer.ConnectionControl.Models;
using ZalriLio.SqlServer.ConnectionControl.SmartAssembly;
using ZalriLio.SqlServer.ConnectionControl.Utils;
using ZalriLio.SqlServer.ConnectionControl.ViewModels;
using ZalriLio.SqlServer.SharedGUI.Services;
using ZalriLio.SqlServer.SharedGUI.Services.ScriptsFolders;

namespace Backend.Tests
{
    public class CompareShell5Tests
    {
        // Live connection job: servers the projects used come first in a new connection's server
        // list, the latest first and each once; with no server chosen no database list is read.
        [Fact]
        public async Task RecentlyUsedServersLeadANewConnectionsServerList()
        {
            var factory = new LiveControllerFactory(null, e => throw e, "CompareShell5 " + Guid.NewGuid().ToString("N"), new Version(13, 1));
            await factory.AddRecentlyUsedServer("alpha");
            await factory.AddRecentlyUsedServer("beta");
            await factory.AddRecentlyUsedServer("alpha");

            var controller = factory.Create();
            await controller.Initialize();

            var viewModel = (LiveViewModel) controller.ViewModel;
            Assert.Equal(new[] { "alpha", "beta" }, viewModel.Servers.Take(2));
            Assert.Empty(viewModel.Databases);
        }

        // Live connection job: the connection string takes the user name and password only where
        // the chosen login asks for them.
        [Fact]
        public void AWindowsLoginLeavesTheTypedUserOutOfTheConnectionString()
        {
            var controller = new LiveControllerFactory(null, e => throw e, "CompareShell5 " + Guid.NewGuid().ToString("N"), new Version(13, 1)).Create();

            controller.ViewModel.Model = new LiveModel(true, AuthenticationType.WindowsAuthentication, "srv", "Sales", "someone", new RedactedString("secret"), false);
            var windows = controller.ToConnectionString().UnredactedString();
            controller.ViewModel.Model = new LiveModel(true, AuthenticationType.SqlServerAuthentication, "srv", "Sales", "someone", new RedactedString("secret"), false);
            var sql = controller.ToConnectionString().UnredactedString();

            Assert.Contains("Integrated Security=True", windows);
            Assert.DoesNotContain("someone", windows);
            Assert.DoesNotContain("secret", windows);
            Assert.Contains("User ID=someone", sql);
            Assert.Contains("Password=secret", sql);
        }

        // Scripts-folder job: a database project's folder is read at the version its project
        // targets; a plain scripts folder without its metadata file is an error.
        [Fact]
        public void AScriptsFolderTakesItsVersionFromItsDatabaseProject()
        {
            var root = Path.Combine(Path.GetTempPath(), "CompareShell5 " + Guid.NewGuid().ToString("N"));
            var project = Directory.CreateDirectory(Path.Combine(root, "Project")).FullName;
            var plain = Directory.CreateDirectory(Path.Combine(root, "Plain")).FullName;
            File.WriteAllText(Path.Combine(project, "Sales.sqlproj"),
                "<Project xmlns=\"http://schemas.microsoft.com/developer/msbuild/2003\"><PropertyGroup><DSP>Microsoft.Data.Tools.Schema.Sql.Sql130DatabaseSchemaProvider</DSP></PropertyGroup></Project>");
            File.WriteAllText(Path.Combine(project, "Orders.sql"), "CREATE TABLE Orders (Id int)");
            File.WriteAllText(Path.Combine(plain, "Orders.sql"), "CREATE TABLE Orders (Id int)");
            try
            {
                var service = new ScriptsFolderSourceLoaderService();
                var fromProject = service.Load(project);
                var fromPlain = service.Load(plain);

                Assert.Equal(ErrorType.Success, fromProject.StatusType);
                Assert.Equal(13, fromProject.SqlServerVersion.Build.Major);
                Assert.Equal(130, fromProject.SqlServerVersion.CompatibilityLevel);
                Assert.Equal(ErrorType.Error, fromPlain.StatusType);
                Assert.Equal("Scripts folder found with missing metadata file", fromPlain.StatusMessage);
            }
            finally
            {
                Directory.Delete(root, true);
            }
        }

        // Difference viewer colouring: each character of one side gets its token's kind; a line
        // missing on that side is skipped.
        [Fact]
        public void TheLexerColoursOneSideOfAComparison()
        {
            var formats = new RecordedFormats();
            var comparison = new List<ComparisonString>
            {
                new ComparisonString("SELECT 1 -- n", "SELECT 2"),
                new ComparisonString(null, "GO"),
                new ComparisonString("'x'", "'x'")
            };

            new LexerService().Lex(formats, comparison, true);

            Assert.Equal(FormattingType.Keyword, formats.Get(0, 0));
            Assert.Equal(FormattingType.Keyword, formats.Get(0, 5));
            Assert.Equal(FormattingType.Comment, formats.Get(0, 12));
            Assert.Equal(FormattingType.String, formats.Get(2, 1));
            Assert.DoesNotContain(formats.All, f => f.Key.Item1 == 1);
        }

        private sealed class RecordedFormats : ISettableCharFormat
        {
            public readonly Dictionary<Tuple<int, int>, FormattingType> All = new Dictionary<Tuple<int, int>, FormattingType>();

            public void SetCharFormat(int lineIndex, int charIndex, FormattingType formattingType) => All[Tuple.Create(lineIndex, charIndex)] = formattingType;

            public string GetLineText(int line) => null;

            public FormattingType Get(int line, int index) => All[Tuple.Create(line, index)];
        }
    }
}
