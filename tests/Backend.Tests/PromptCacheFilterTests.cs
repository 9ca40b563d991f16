using System;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.Remoting.Messaging;
using System.Runtime.Remoting.Proxies;
using ZalriLio.SqlPrompt.Cache.Candidates;
using ZalriLio.SqlPrompt.Cache.Filtering;
using ZalriLio.SqlPrompt.Metadata.CandidateInterfaces;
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

        [Fact]
        public void ADatabaseOutsideTheFilterIsNotLoaded()
        {
            var options = Fake<IMetadataCacheOptions>(new Dictionary<string, object>
            {
                { "PromptSuggestionsEnabled", true },
                { "FilterServers", ServerFilterType.Exclude },
                { "ExcludedServersAndDatabases", new ServerFilterList { new ServerDatabasePair { Server = "SRV1", Database = "Sales" } } },
            });
            var server = Fake<IServerCandidate>(new Dictionary<string, object> { { "Name", "SRV1" } });
            var database = new DatabaseCandidate("Sales", "Latin1_General_CI_AS", server, options, null);
            CacheEventArgs finished = null;
            database.LoadingFinished += (sender, e) => finished = e;

            // Reading the schemas starts a load, which the filter skips without connecting.
            Assert.Empty(database.Schemas);
            Assert.True(finished.LoadingWasSkipped);
            Assert.False(database.IsLoaded);
        }

        /// <summary>An interface whose property getters read the given values (defaults otherwise).</summary>
        private static T Fake<T>(IDictionary<string, object> values)
        {
            return (T)new FakeProxy(typeof(T), values).GetTransparentProxy();
        }

        private sealed class FakeProxy : RealProxy
        {
            private readonly IDictionary<string, object> _values;

            public FakeProxy(Type type, IDictionary<string, object> values) : base(type)
            {
                _values = values;
            }

            public override IMessage Invoke(IMessage msg)
            {
                var call = (IMethodCallMessage)msg;
                var method = (MethodInfo)call.MethodBase;
                object value;
                if (!_values.TryGetValue(method.Name.Replace("get_", ""), out value) && method.ReturnType.IsValueType && method.ReturnType != typeof(void))
                {
                    value = Activator.CreateInstance(method.ReturnType);
                }
                return new ReturnMessage(value, null, 0, call.LogicalCallContext, call);
            }
        }
    }
}
