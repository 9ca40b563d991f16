using System;
using System.IO;
using Ninject;
using Xunit;
using ZalriLio.SOCCompareInterface;
using ZalriLio.SQLSourceControl.CommonUI.CompareInterface;
using ZalriLio.SQLSourceControl.CommonUI.ErrorHandling;
using ZalriLio.SQLSourceControl.Engine;
using ZalriLio.SQLSourceControl.Engine.Diff;
using ZalriLio.SQLSourceControl.Engine.Interfaces.Comparison.ThreeDatabase;
using ZalriLio.SQLSourceControl.Engine.Model.Comparison;
using ZalriLio.SQLSourceControl.Engine.Utils.IO;
using ZalriLio.SQLSourceControl.Engine.Utils.NinjectExtensions;
using ZalriLio.SQLSourceControl.Engine.Utils.OptionsHandling;
using ZalriLio.SQLSourceControl.Logging;
using ZalriLio.Vcs.Common.Generic;
using ZalriLio.Vcs.Common.Generic.Hooks;

namespace Backend.Tests
{
    // Compare against a revision: the compare tool lists the linked databases and has a
    // database's scripts exported at a revision into a folder it then compares.
    public class SourceControlCompareAtRevisionTests : IDisposable
    {
        class AppData : IAppDataSettings
        {
            public string Folder { get; } = Path.Combine(Path.GetTempPath(), "ssc24-" + Guid.NewGuid().ToString("N"));
        }

        readonly AppData m_AppData = new AppData();
        readonly string m_Scripts;
        readonly ILinkedDatabaseStore m_Store;

        public SourceControlCompareAtRevisionTests()
        {
            m_Scripts = Path.Combine(m_AppData.Folder, "Sales scripts");
            Directory.CreateDirectory(Path.Combine(m_Scripts, "Tables"));
            File.WriteAllText(Path.Combine(m_Scripts, "Tables", "dbo.Orders.sql"), "CREATE TABLE [dbo].[Orders] ([Id] [int] NOT NULL)");
            // The store as PersistenceModule binds it, with a database linked to the working folder.
            var store = new LinkedDatabaseStore(new PersistentStoreFactory(m_AppData), "LinkedDatabases.xml");
            store.Add(new LinkedDatabase(new DatabaseId("Server=.;Database=Sales", ".", "Sales"),
                new WorkingFolderGenericLocation(m_Scripts, GenericHooksConfigFiles.Blank), DevelopmentModel.Dedicated, m_Scripts,
                Path.Combine(m_AppData.Folder, "Transient"), Path.Combine(m_AppData.Folder, "WorkingBase")));
            m_Store = store;
        }

        public void Dispose()
        {
            if (Directory.Exists(m_AppData.Folder)) Directory.Delete(m_AppData.Folder, true);
        }

        // The compare tool's progress display: never cancelled.
        class Status : ISOCCompareStatus
        {
            public void Update(string message, int percentage) { }
            public bool CheckForCancel() => false;
            public void CancelOperation() { }
            public event EventHandler Cancelled { add { } remove { } }
        }

        // The link as the compare tool makes it, over the add-in's store (its kernel set up elsewhere).
        CompareLink2 Link()
        {
            CompositionRoot.Reset();
            CompositionRoot.LoadModules(new InlineModule("compare", m => m.Bind<ILinkedDatabaseStore>().ToConstant(m_Store)));
            return new CompareLink2(new BackgroundErrorReporter(LogManager.GetLogger<SourceControlCompareAtRevisionTests>()), new CompareCallBacksAdapter(), new FileSystem());
        }

        [Fact]
        public void The_compare_tool_has_a_linked_database_exported_at_its_head_revision()
        {
            var link = Link();
            var linked = Assert.Single(link.GetLinkedDatabases());
            Assert.Equal("Sales", linked.DatabaseName);
            var export = Path.Combine(m_AppData.Folder, "Export");

            var head = link.GetHeadRevision(linked.ScriptsLocation, null);
            link.Export(linked.ScriptsLocation, export, head, new Status(), null);

            Assert.Equal("CREATE TABLE [dbo].[Orders] ([Id] [int] NOT NULL)", File.ReadAllText(Path.Combine(export, "Tables", "dbo.Orders.sql")));
        }

        [Fact]
        public void A_revision_the_working_folder_does_not_keep_is_refused_and_nothing_is_exported()
        {
            var link = Link();
            var export = Path.Combine(m_AppData.Folder, "Export");

            Assert.Throws<InvalidOperationException>(() =>
                link.Export(Assert.Single(link.GetLinkedDatabases()).ScriptsLocation, export, "7", new Status(), null));
            Assert.False(Directory.Exists(export));
        }
    }
}
