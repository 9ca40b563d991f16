using System;
using System.IO;
using Xunit;
using ZalriLio.SQLSourceControl.CommonUI.CompareInterface;
using ZalriLio.SQLSourceControl.Engine;
using ZalriLio.SQLSourceControl.Engine.Diff;
using ZalriLio.SQLSourceControl.Engine.Interfaces.Comparison.ThreeDatabase;
using ZalriLio.SQLSourceControl.Engine.Interfaces.Vcs;
using ZalriLio.SQLSourceControl.Engine.Model.Comparison;
using ZalriLio.SQLSourceControl.Engine.Model.Vcs;
using ZalriLio.SQLSourceControl.Engine.Utils.OptionsHandling;
using ZalriLio.SQLSourceControl.Engine.Utils.Task;
using ZalriLio.Vcs.Common.Generic;
using ZalriLio.Vcs.Common.Generic.Hooks;

namespace Backend.Tests
{
    // Job 6, compare against a revision: the compare tool lists the linked databases and has a
    // database's scripts exported at a revision into a folder it then compares.
    public class SourceControl24Tests : IDisposable
    {
        class AppData : IAppDataSettings
        {
            public string Folder { get; } = Path.Combine(Path.GetTempPath(), "ssc24-" + Guid.NewGuid().ToString("N"));
        }

        readonly AppData m_AppData = new AppData();
        readonly string m_Scripts;
        readonly ILinkedDatabaseStore m_Store;

        public SourceControl24Tests()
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

        ISrcCLocation LinkedScriptsLocation()
        {
            var linked = new CompareLinkedDatabase(Assert.Single(m_Store.GetLinkedDatabases()));
            Assert.Equal("Sales", linked.DatabaseName);
            return (ISrcCLocation)linked.ScriptsLocation;
        }

        [Fact]
        public void The_linked_working_folder_is_exported_at_its_head_revision()
        {
            var export = Path.Combine(m_AppData.Folder, "Export");
            using (var operations = LinkedScriptsLocation().GetRemoteVcsOperations())
            {
                var head = operations.GetHeadRevision(new SilentCancellableOperationStatus());
                operations.ExportRevision(new SilentCancellableOperationStatus(), head, export);
            }

            Assert.Equal("CREATE TABLE [dbo].[Orders] ([Id] [int] NOT NULL)", File.ReadAllText(Path.Combine(export, "Tables", "dbo.Orders.sql")));
        }

        [Fact]
        public void A_revision_the_working_folder_does_not_keep_is_refused_and_nothing_is_exported()
        {
            var export = Path.Combine(m_AppData.Folder, "Export");
            using (var operations = LinkedScriptsLocation().GetRemoteVcsOperations())
            {
                Assert.Throws<InvalidOperationException>(() =>
                    operations.ExportRevision(new SilentCancellableOperationStatus(), new SourceControlRevision(7), export));
            }

            Assert.False(Directory.Exists(export));
        }
    }
}
