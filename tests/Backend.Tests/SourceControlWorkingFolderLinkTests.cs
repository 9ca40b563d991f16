using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.Remoting.Messaging;
using System.Runtime.Remoting.Proxies;
using Ninject;
using Xunit;
using ZalriLio.DalbeBex.Engine.Registration.ReadFromFolder;
using ZalriLio.SQLSourceControl.CommonUI.Initialization;
using ZalriLio.SQLSourceControl.Engine;
using ZalriLio.SQLSourceControl.Engine.Diff;
using ZalriLio.SQLSourceControl.Engine.Interfaces.Comparison.ThreeDatabase;
using ZalriLio.SQLSourceControl.Engine.Model.Comparison;
using ZalriLio.SQLSourceControl.Engine.Model.Ssms;
using ZalriLio.SQLSourceControl.Engine.Ninject;
using ZalriLio.SQLSourceControl.Engine.Utils.ErrorReporting;
using ZalriLio.SQLSourceControl.Engine.Utils.NinjectExtensions;
using ZalriLio.SQLSourceControl.Engine.Utils.OptionsHandling;
using ZalriLio.SQLSourceControl.Engine.Utils.Task;
using ZalriLio.Vcs.Common.Generic;
using ZalriLio.Vcs.Common.Generic.Hooks;

namespace Backend.Tests
{
    public class SourceControlWorkingFolderLinkTests
    {
        // Answers every call of an interface through one function (name, arguments).
        class Fake<T> : RealProxy
        {
            readonly Func<string, object[], object> m_Answer;
            public Fake(Func<string, object[], object> answer) : base(typeof(T)) { m_Answer = answer; }
            public T Object => (T)GetTransparentProxy();
            public override IMessage Invoke(IMessage msg)
            {
                var call = (IMethodCallMessage)msg;
                var type = ((MethodInfo)call.MethodBase).ReturnType;
                var result = m_Answer(call.MethodName, call.Args) ?? (type.IsValueType && type != typeof(void) ? Activator.CreateInstance(type) : null);
                return new ReturnMessage(result, call.Args, call.Args.Length, call.LogicalCallContext, call);
            }
        }

        class AppData : IAppDataSettings
        {
            public string Folder { get; } = Path.Combine(Path.GetTempPath(), "ssc19-" + Guid.NewGuid().ToString("N"));
        }

        [Fact]
        public void Linking_a_database_to_a_working_folder_writes_the_folder_and_finds_the_link_until_it_is_unlinked()
        {
            var appData = new AppData();
            // The store as PersistenceModule binds it: one file in the add-in's app-data folder.
            var store = new LinkedDatabaseStore(new PersistentStoreFactory(appData), "LinkedDatabases.xml");
            // The engine module as the composition loads it, with the host's and persistence's services.
            var kernel = new StandardKernel(new ThreadManagementModule(), new EngineModule(), new InlineModule("host", m =>
            {
                m.Bind<ILinkedDatabaseStore>().ToConstant(store);
                m.Bind<IAppDataSettings>().ToConstant(appData);
                m.Bind<ZalriLio.Vcs.Common.ICommitMessagesStore>().To<ZalriLio.Vcs.Common.CommitMessagesStore>();
                m.Bind<IBackgroundErrorReporter>().ToConstant(new ZalriLio.SQLSourceControl.CommonUI.ErrorHandling.BackgroundErrorReporter(ZalriLio.SQLSourceControl.Logging.LogManager.GetLogger<SourceControlWorkingFolderLinkTests>()));
                m.Bind<IEngineOptions>().ToConstant(new Fake<IEngineOptions>((n, a) => null).Object);
            }));
            var controller = kernel.Get<IController>();
            var sales = new DatabaseId("Server=.;Database=Sales", ".", "Sales");
            var connection = new Fake<IDatabaseConnection>((n, a) => n == "get_DatabaseId" ? sales : null).Object;
            var folder = Path.Combine(appData.Folder, "Sales scripts");
            var details = new DatabaseLinkingDetails(connection, new Locations(new WorkingFolderGenericLocation(folder, GenericHooksConfigFiles.Blank)),
                DevelopmentModel.Dedicated, "");
            var changes = new List<DatabaseLinkStateChange>();
            try
            {
                Assert.False(controller.TryGetLinkedDatabase(sales, out _));

                // As the view controller runs it: one cancellable operation with the link inside.
                new CancellableOperation("Link", s => controller.LinkDatabase(details, changes.Add, s), kernel.Get<IStatusHandlerFactory>()).Invoke();

                Assert.True(controller.TryGetLinkedDatabase(sales, out var link));
                Assert.Equal(folder, ((GenericLocation)link.ScriptFolderProjectRoot).LocalRepositoryFolder);
                Assert.Equal(DatabaseLinkStateChange.BecameLinked, Assert.Single(changes));
                Assert.True(FolderUtils.TryLoadScriptDatabaseInfomation(folder, out _, out _)); // a scripts folder now
                Assert.True(controller.TryGetBoundDatabase(connection, out var bound));
                Assert.Equal(Path.Combine(folder, "Custom Scripts", "Pre-Deployment"), bound.LinkedDatabase.GetLivePreScriptsLocation().FullName);
                Assert.True(Directory.Exists(link.WorkingBaseId.RootPath));
                // The commit tab remembers a message under the link's location; the check-in panel reads it under the next lookup's.
                controller.RememberCommitMessage(link.ScriptFolderProjectRoot, "Add Orders");
                Assert.True(controller.TryGetLinkedDatabase(sales, out var again));
                Assert.Equal(new[] { "Add Orders" }, controller.GetCommitMessagesForLocation(again.ScriptFolderProjectRoot));
                // A restarted add-in reads the link back from the file, with its folder.
                Assert.True(new LinkedDatabaseStore(new PersistentStoreFactory(appData), "LinkedDatabases.xml").TryGetLinkedDatabase(sales, out var restarted));
                Assert.Equal(folder, restarted.ScriptFolderWorkspaceRootPath);

                controller.UnlinkDatabaseAsync(sales).Invoke();

                Assert.False(controller.TryGetLinkedDatabase(sales, out _));
                Assert.False(controller.TryGetBoundDatabase(connection, out _));
                Assert.False(Directory.Exists(link.WorkingBaseId.RootPath));
                Assert.True(FolderUtils.TryLoadScriptDatabaseInfomation(folder, out _, out _)); // the user's scripts stay
                Assert.False(new LinkedDatabaseStore(new PersistentStoreFactory(appData), "LinkedDatabases.xml").IsLinked(sales));
            }
            finally
            {
                if (Directory.Exists(appData.Folder)) Directory.Delete(appData.Folder, true);
            }
        }
    }
}
