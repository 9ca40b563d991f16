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
        public void An_unreadable_linked_databases_file_starts_the_add_in_with_nothing_linked()
        {
            Directory.CreateDirectory(m_AppData.Folder);
            File.WriteAllText(Path.Combine(m_AppData.Folder, "LinkedDatabases.xml"), "<LinkedDatabaseStore><LinkedDatabases>");
            Assert.False(NewStore().IsLinked(new DatabaseId(null, "DEV", "Sales")));
        }
    }
}
