using System;
using System.IO;
using Xunit;
using ZalriLio.SQLSourceControl.Engine;
using ZalriLio.SQLSourceControl.Engine.Diff.ObjectExplorerState;
using ZalriLio.SQLSourceControl.Engine.Model.Comparison;
using ZalriLio.SQLSourceControl.Engine.Utils.OptionsHandling;

namespace Backend.Tests
{
    public class SourceControl18Tests : IDisposable
    {
        class AppData : IAppDataSettings
        {
            public string Folder { get; } = Path.Combine(Path.GetTempPath(), "ssc18-" + Guid.NewGuid().ToString("N"));
        }

        readonly AppData m_AppData = new AppData();

        // As PersistenceModule binds it: one file in the add-in's app-data folder.
        LinkedDatabaseStore NewStore() => new LinkedDatabaseStore(new PersistentStoreFactory(m_AppData), "LinkedDatabases.xml");

        public void Dispose()
        {
            if (Directory.Exists(m_AppData.Folder))
                Directory.Delete(m_AppData.Folder, true);
        }

        [Fact]
        public void A_linked_database_is_written_to_the_app_data_file_and_a_restarted_store_reads_it_linked_until_it_is_unlinked()
        {
            var sales = new DatabaseId("Server=DEV\\SQL2019;Database=Sales;User Id=sa;Password=secret", "DEV\\SQL2019", "Sales");
            var store = NewStore();
            Assert.False(store.IsLinked(sales));
            store.Link(sales);
            store.Persist();
            var file = Path.Combine(m_AppData.Folder, "LinkedDatabases.xml");
            Assert.Contains("Sales", File.ReadAllText(file));
            Assert.DoesNotContain("secret", File.ReadAllText(file));

            var restarted = NewStore();
            Assert.True(restarted.IsLinked(new DatabaseId(null, "dev\\sql2019", "SALES")));
            Assert.False(restarted.IsLinked(new DatabaseId(null, "DEV\\SQL2019", "Orders")));
            Assert.True(new ObjectExplorerStateService(restarted).GetIsLinked(sales));

            restarted.Unlink(sales);
            restarted.Persist();
            Assert.False(NewStore().IsLinked(sales));
        }

        [Fact]
        public void An_unreadable_linked_databases_file_starts_the_add_in_with_nothing_linked()
        {
            Directory.CreateDirectory(m_AppData.Folder);
            File.WriteAllText(Path.Combine(m_AppData.Folder, "LinkedDatabases.xml"), "<LinkedDatabaseStore><LinkedDatabases>");
            Assert.False(NewStore().IsLinked(new DatabaseId(null, "DEV", "Sales")));
        }
    }
}
