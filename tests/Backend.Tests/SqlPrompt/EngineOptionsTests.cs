using System.IO;
using ZalriLio.SqlPrompt.Engine;
using ZalriLio.SqlPrompt.Metadata;
using ZalriLio.SqlPrompt.Metadata.Options;
using Xunit;

namespace Backend.Tests.SqlPrompt
{
    public class EngineOptionsTests
    {
        [Fact]
        public void EngineOptionsSavedAndLoadedBackKeepTheCacheOptionsAndDefaults()
        {
            var options = EngineOptions.Create();
            options.FilterServers = ServerFilterType.Exclude;
            options.ExcludedServersAndDatabases = new ServerFilterList { new ServerDatabasePair { Server = "SRV1", Database = "Sales" } };
            options.ConnectionTimeout = 30;
            options.AutoPopupEnabled = false;

            var writer = new StringWriter();
            options.Serialize(writer);
            var loaded = OptionsBase.ReadOptions<EngineOptions>(new StringReader(writer.ToString()));

            IEngineOptions cache = loaded;
            Assert.Equal(ServerFilterType.Exclude, cache.FilterServers);
            Assert.Equal("Sales", Assert.Single(cache.ExcludedServersAndDatabases).Database);
            Assert.Equal(30, cache.ConnectionTimeout);
            Assert.False(cache.AutoPopupEnabled);
            Assert.Equal(3000, cache.ParserLookAheadDistance);
            // No edition fetcher is set, so the cache sees decryption as off though the option is on.
            Assert.True(loaded.AttemptDecryption);
            Assert.False(cache.AttemptDecryption);
        }
    }
}
