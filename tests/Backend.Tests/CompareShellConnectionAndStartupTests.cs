using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Xunit;
using Zalrilio.Client.Common.Domain;
using ZalriLio.Compare.CommonUI.Interfaces.ErrorService;
using ZalriLio.Compare.CommonUI.Interfaces.LicensingService;
using ZalriLio.Compare.CommonUI.Shared.Infrastructure.DependencyInjection;
using ZalriLio.Compare.CommonUI.Shared.Services;
using ZalriLio.Compare.CommonUI.Interfaces.LexerService;
using ZalriLio.Compare.CommonUI.Shared.Model;
using ZalriLio.SqlServer.ConnectionControl.Containers;
using ZalriLio.SqlServer.ConnectionControl.Models;
using ZalriLio.SqlServer.ConnectionControl.SmartAssembly;
using ZalriLio.SqlServer.ConnectionControl.Utils;
using ZalriLio.SqlServer.ConnectionControl.ViewModels;
using ZalriLio.SqlServer.SharedGUI;
using ZalriLio.SqlServer.SharedGUI.Services;
using ZalriLio.SqlServer.SharedGUI.Services.ScriptsFolders;

namespace Backend.Tests
{
    public class CompareShellConnectionAndStartupTests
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

        // Start-up job: the shared module loads into the application's kernel after the host's
        // own binding, and serves the services the shell reads before any window opens. (The My
        // Projects settings name a WPF grid column, which Mono can't load, so they aren't asked.)
        [Fact]
        public void TheSharedModuleServesTheShellsServicesBeforeAnyWindow()
        {
            var name = "CompareShell5 " + Guid.NewGuid().ToString("N");
            var details = new ApplicationDetailsService(name, new Version(13, 1));
            ObjectFactory.Bind<ProductInformation>().ToConstant(new ProductInformation { ProductName = name, MajorVersion = 13, MinorVersion = 1 });
            // The logging menu's interface is only handed on to windows; none is opened here.
            ObjectFactory.Load(new SqlServerCompareDISetup(details, null));

            Assert.False(ObjectFactory.Get<ILicensingService>().Activated);
            Assert.Contains(ObjectFactory.Get<ISupportedSqlVersionList>().GetSupportedSqlVersions(), v => v.ToString() == "SQL Server 2016");
            Assert.Same(ObjectFactory.Get<IErrorService>(), ObjectFactory.Get<IErrorService>());
            var liveControllers = ObjectFactory.Get<ILiveControllerFactory>();
            Assert.Same(liveControllers, ObjectFactory.Get<ILiveControllerFactory>());
            Assert.NotNull(liveControllers.Create());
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
