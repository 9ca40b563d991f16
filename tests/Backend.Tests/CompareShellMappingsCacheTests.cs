using System;
using System.Threading;
using System.Threading.Tasks;
using Xunit;
using ZalriLio.Compare.CommonUI.Shared.Services.Mappings;
using ZalriLio.Compare.CommonUI.Shared.Services.Progress;
using ZalriLio.Compare.CommonUI.Shared.ViewModels.Mappings;
using ZalriLio.DalbeBex.Engine;
using ZalriLio.Legacy.Serialization;
using ZalriLio.Shared.SQL;
using ZalriLio.SqlServer.SharedGUI.Services.Mappings;

namespace Backend.Tests
{
    public class CompareShellMappingsCacheTests
    {
        sealed class Db : IDataSource
        {
            public Db(string name) { DatabaseName = name; }
            public string ServerName { get; set; }
            public string DatabaseName { get; set; }
            public bool IsWriteable => true;
            public bool IsDifferentSource(IDataSource other) => other.DatabaseName != DatabaseName;
            public IDataSource Clone() => new Db(DatabaseName);
            public bool IsValid => true;
            public bool Deserialize(int versionId, ISerializeFormatter formatter) => true;
            public void Serialize(ISerializeFormatter formatter) { }
            public int Version => 1;
        }

        sealed class Counting : IMappingsFromProjectService<int>
        {
            int m_Calls;
            public Task<int> GetMappings(MappingsInput input, bool forceRefresh, IProgress<PercentDone> progress, CancellationToken cancel, bool loadingOrRefreshingTab = true) => Task.FromResult(++m_Calls);
            public Task<int> GetDefaultMappings(MappingsInput input, IProgress<PercentDone> progress, CancellationToken cancel, bool forceReregistration) => Task.FromResult(++m_Calls);
        }

        sealed class FailsFirst : IMappingsFromProjectService<int>
        {
            int m_Calls;
            public Task<int> GetMappings(MappingsInput input, bool forceRefresh, IProgress<PercentDone> progress, CancellationToken cancel, bool loadingOrRefreshingTab = true)
                => ++m_Calls == 1 ? Task.FromException<int>(new InvalidOperationException("server gone")) : Task.FromResult(m_Calls);
            public Task<int> GetDefaultMappings(MappingsInput input, IProgress<PercentDone> progress, CancellationToken cancel, bool forceReregistration) => Task.FromResult(++m_Calls);
        }

        // Mappings: a run that failed is not handed back again; the equal request after it
        // works the mappings out anew.
        [Fact]
        public void AFailedMappingsRunIsNotReused()
        {
            var cache = new CachedMappingsFromProjectService<int>(new FailsFirst());
            var input = new MappingsInput(new Db("a"), new Db("b"), false, true, MappingOptions.None);
            var progress = new Progress<PercentDone>();

            Assert.True(cache.GetMappings(input, false, progress, CancellationToken.None).IsFaulted);
            Assert.Equal(2, cache.GetMappings(input, false, progress, CancellationToken.None, false).Result);
        }

        // Mappings: outside a tab load an equal request gets the last mappings back, while
        // other name-matching options work them out again.
        [Fact]
        public void MappingsAreReusedUntilTheMappingOptionsChange()
        {
            var cache = new CachedMappingsFromProjectService<int>(new Counting());
            MappingsInput Input(MappingOptions options) => new MappingsInput(new Db("a"), new Db("b"), false, true, options);
            var progress = new Progress<PercentDone>();

            Assert.Equal(1, cache.GetMappings(Input(MappingOptions.None), false, progress, CancellationToken.None).Result);
            Assert.Equal(1, cache.GetMappings(Input(MappingOptions.None), false, progress, CancellationToken.None, false).Result);
            Assert.Equal(2, cache.GetMappings(Input(MappingOptions.IgnoreCase), false, progress, CancellationToken.None, false).Result);
        }
    }
}
