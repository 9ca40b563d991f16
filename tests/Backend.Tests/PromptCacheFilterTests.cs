using ZalriLio.SqlPrompt.Cache.Filtering;
using ZalriLio.SqlPrompt.Metadata;
using ZalriLio.SqlPrompt.Metadata.Options;
using Xunit;

namespace Backend.Tests.SqlPrompt
{
    /// <summary>
    /// The metadata cache's server and database filter (the options' include and exclude lists,
    /// with * and ? wildcards), which decides which databases DatabaseCandidate loads.
    /// </summary>
    public class PromptCacheFilterTests
    {
        private static InclusionExclusionFilter Filter(ServerFilterType type, params ServerDatabasePair[] pairs)
        {
            var list = new ServerFilterList(pairs);
            return new InclusionExclusionFilter(new FilterPatternMatching(), new SchemaNameHelper(), type, list, list);
        }

        [Fact]
        public void ExcludedDatabasesAndServersAreNotLoaded()
        {
            var filter = Filter(ServerFilterType.Exclude,
                new ServerDatabasePair { Server = "SRV1", Database = "Sales*" },
                new ServerDatabasePair { Server = "TEST?", Database = "" });

            Assert.False(filter.IncludeDatabase("srv1", "SalesArchive"));
            Assert.True(filter.IncludeDatabase("SRV1", "Orders"));
            Assert.True(filter.IncludeServer("SRV1"));
            Assert.False(filter.IncludeServer("TEST1"));
            Assert.True(filter.IncludeServer("TEST12"));
            // master is always loaded, even on an excluded server.
            Assert.True(filter.IncludeDatabase("TEST1", "master"));
            // Pairs name no schema, so no schema filter is added to the population queries.
            Assert.Equal(string.Empty, filter.GetSchemaFilter().GetSqlFilterWhereClause("SRV1", "Orders", "s.name"));
        }

        [Fact]
        public void AnInclusiveListLoadsOnlyItsDatabases()
        {
            var filter = Filter(ServerFilterType.Include, new ServerDatabasePair { Server = "SRV1", Database = "Orders" });

            Assert.True(filter.IncludeDatabase("SRV1", "orders"));
            Assert.False(filter.IncludeDatabase("SRV1", "Sales"));
            Assert.False(filter.IncludeDatabase("SRV2", "Orders"));
            Assert.False(Filter(ServerFilterType.Include).IncludeServer("SRV1"));
        }
    }
}
