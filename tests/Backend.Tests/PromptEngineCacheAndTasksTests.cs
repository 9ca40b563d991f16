using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml;
using ZalriLio.DalbeBex.Engine;
using ZalriLio.SqlPrompt.Engine.Cache;
using ZalriLio.SqlPrompt.Engine.Progress;
using ZalriLio.SqlPrompt.Engine;
using ZalriLio.SqlPrompt.Engine.Candidates;
using ZalriLio.SqlPrompt.Engine.Script;
using Xunit;
using ConnectionProperties = ZalriLio.SqlPrompt.Engine.ConnectionProperties;

namespace Backend.Tests.SqlPrompt
{
    /// <summary>
    /// 083's completion engine: names the parser couldn't resolve and the
    /// task aggregator, and the metadata cache.
    /// </summary>
    public class PromptEngineCacheAndTasksTests
    {
        [Fact]
        public void AnUnresolvedTableIsNamedFromItsParsedNameOrItsAlias()
        {
            var table = new UnresolvedTableCandidate(new ObjectNameParser(" [dbo] . [Order Lines] ", false, true, false, true), null);
            Assert.Equal("Order Lines", table.Name);
            Assert.Equal("dbo", table.Owner);
            Assert.True(table.IsUnresolved);
            Assert.Empty(table.Columns);

            var aliased = new UnresolvedTableCandidate(new ObjectNameParser("Sales..Orders", true, true, true, true), "o");
            Assert.Equal("o", aliased.Name);
            Assert.False(aliased.HasOwner);

            Assert.Equal("x", new UnresolvedColumnCandidate("c", "[x]").Name);
            Assert.Throws<InvalidCharacterException>(() => new ObjectNameParser("dbo.Orders.", false, true, false, true));
            Assert.Throws<InvalidCharacterException>(() => new ObjectNameParser("db.dbo.Orders", false, true, false, true));
        }
        [Fact]
        public void AggregatedTasksRunInTurnAndWeighTheirProgress()
        {
            var first = new OneTask(new ProgressTask("first", 1), RunResults.Run | RunResults.Finished);
            var second = new OneTask(new ProgressTask("second", 3), RunResults.Run | RunResults.Failed);
            var aggregator = new TaskAggregator(true, new ITaskRunner[] { first, second });
            var progress = aggregator.GetTasks().Single();
            Assert.Equal(0f, progress.PercentProgress);

            first.Task.Status = TaskStatus.Succeeded;
            second.Task.Status = TaskStatus.Running;
            second.Task.PercentProgress = 0.5f;
            Assert.Equal(0.625f, progress.PercentProgress);

            Assert.Equal(RunResults.Run | RunResults.Finished | RunResults.Failed, aggregator.Run());
            Assert.Equal(new[] { first, second }, OneTask.Ran);
        }

        [Fact]
        public void TheAggregateNamesTheTaskInProgressNotALaterQueuedOne()
        {
            var copy = new ProgressTask("copy", 1);
            var register = new ProgressTask("register", 1);
            ITaskProgress progress = null;
            string during = null;
            var runner = new StepsRunner(() =>
            {
                copy.Status = TaskStatus.Running;
                copy.PercentProgress = 0.5f;
                during = progress.Title;
            }, copy, register);
            var aggregator = new TaskAggregator(true, new ITaskRunner[] { runner });
            progress = aggregator.GetTasks().Single();
            aggregator.Run();
            Assert.Equal("copy", during);
        }

        [Fact]
        public void ACacheFileIsLoadedWithItsSnapshotAndABlacklistedDatabaseLeaves()
        {
            var dir = Path.Combine(Path.GetTempPath(), "prm15-cache-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            try
            {
                File.WriteAllText(Path.Combine(dir, "Orders.sql"), "CREATE TABLE dbo.Orders (id INT NOT NULL PRIMARY KEY)\nGO\n");
                var schema = new Database();
                schema.Register(dir, new ZalriLio.DalbeBex.Engine.ReadFromFolder.ScriptDatabaseInformation());
                var snapshot = Path.Combine(dir, "sales.dbcache");
                schema.SaveToDisk(snapshot);
                var input = Path.Combine(dir, "in.cache");
                File.WriteAllText(input, "<MetaDataCache><CacheDirectory>" + dir + "</CacheDirectory><PersistPasswords>False</PersistPasswords>"
                    + "<InMemoryLimit>5</InMemoryLimit><AutoRefreshOnFirstRetrieve>False</AutoRefreshOnFirstRetrieve><BlacklistedDatabases /><CacheVersionNumber>3500</CacheVersionNumber>"
                    + "<DatabaseHolder><ConnectionProperties><Server>prm15srv</Server><Database>Sales</Database><UseIntegratedSecurity>Yes</UseIntegratedSecurity>"
                    + "<SqlServerVersion>Sql2008</SqlServerVersion></ConnectionProperties><Filename>sales.dbcache</Filename>"
                    + "<LastRefreshTime>2026-12-01T10:00:00Z</LastRefreshTime></DatabaseHolder></MetaDataCache>");

                using (var cache = new MetaDataCache(dir, false))
                {
                    var missing = Assert.Throws<MetaDataCacheException>(() => cache.LoadFromFile(Path.Combine(dir, "none.cache")));
                    Assert.StartsWith("File not found while trying to ", missing.Message);

                    cache.LoadFromFile(input);
                    Assert.True(cache.IsCached("PRM15SRV", "Sales"));
                    var holder = ((IEnumerable<Server>)cache).Single().Single();
                    Assert.True(holder.IsPotentiallyDirty);
                    Assert.Equal(new DateTime(2026, 12, 1, 10, 0, 0, DateTimeKind.Utc), holder.LastRefreshTime);
                    Assert.Equal("id", holder.GetMetaData(null).Tables["dbo", "Orders"].Fields.Single().Name);

                    var saved = Path.Combine(dir, "out.cache");
                    cache.SaveToFile(saved);
                    using (var reloaded = new MetaDataCache(dir, false))
                    {
                        reloaded.LoadFromFile(saved);
                        Assert.Equal(new[] { "Sales" }, reloaded.GetCachedDatabaseNamesForServer("prm15srv"));
                    }

                    cache.BlacklistedDatabases.BlacklistDatabase("prm15srv", "Sales");
                    Assert.False(cache.IsCached("prm15srv", "Sales"));
                    Assert.False(File.Exists(snapshot));
                }
            }
            finally
            {
                Directory.Delete(dir, true);
            }
        }

        /// <summary>
        /// A connection the cache file keeps comes back as saved: a SQL login stays a SQL login,
        /// and a hash stored by another process is not taken over.
        /// </summary>
        [Fact]
        public void ASavedConnectionReloadsWithItsLoginAndItsOwnHash()
        {
            var login = new ConnectionProperties("prm15srv", "Sales", "reader", "s3cret") { PersistPassword = true };
            var back = ConnectionProperties.FromXml(XmlReader.Create(new StringReader(login.ToXml())));
            Assert.False(back.UseIntegratedSecurity);
            Assert.Contains("User ID=reader", back.CreateConnectionString());

            var stored = ConnectionProperties.FromXml(XmlReader.Create(new StringReader("<ConnectionProperties><Server>prm15srv</Server><Database>Sales</Database>"
                + "<UseIntegratedSecurity>Yes</UseIntegratedSecurity><HashCode>12345</HashCode><HasCalculatedHashCode>True</HasCalculatedHashCode></ConnectionProperties>")));
            Assert.Equal(new ConnectionProperties("prm15srv", "Sales").GetHashCode(), stored.GetHashCode());
        }

        [Fact]
        public void ConnectionsMatchByServerDatabaseAndFile()
        {
            var parsed = new ConnectionProperties("Data Source=prm15srv;Initial Catalog=Sales;Integrated Security=True");
            Assert.False(parsed.HasAttachDbFilename);
            Assert.Equal(new ConnectionProperties("prm15srv", "Sales"), parsed);

            var attached = new ConnectionProperties("prm15srv", "Sales") { AttachDbFilename = @"C:\Data\Sales.mdf" };
            Assert.True(attached.IsSameConnection(new ConnectionProperties(attached), false));
        }

        private class OneTask : ITaskRunner
        {
            internal static readonly List<OneTask> Ran = new List<OneTask>();
            internal readonly ProgressTask Task;
            private readonly RunResults m_Result;
            internal OneTask(ProgressTask task, RunResults result) { Task = task; m_Result = result; }
            public ICollection<ITaskProgress> GetTasks() { return new ITaskProgress[] { Task }; }
            public RunResults Run() { Ran.Add(this); return m_Result; }
            public void Cancel() { }
        }

        private class StepsRunner : ITaskRunner
        {
            private readonly Action m_Step;
            private readonly ITaskProgress[] m_Tasks;
            internal StepsRunner(Action step, params ITaskProgress[] tasks) { m_Step = step; m_Tasks = tasks; }
            public ICollection<ITaskProgress> GetTasks() { return m_Tasks; }
            public RunResults Run() { m_Step(); return RunResults.Run; }
            public void Cancel() { }
        }
    }
}
