/*
 * Decides which servers and databases pass the configured include or exclude list, and whether
 * schema-level SQL filtering is used. Only the list for the configured filter type is kept.
 * CreateObject chooses the filtering or non-filtering schema filter and query factory depending on
 * whether that list ContainsSchema. The static overloads build a new filter from the cache options
 * for each single check.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ZalriLio.SqlPrompt.Cache.Population.Steps.Queries;
using ZalriLio.SqlPrompt.Metadata;
using ZalriLio.SqlPrompt.Metadata.CandidateInterfaces;
using ZalriLio.SqlPrompt.Metadata.Options;

namespace ZalriLio.SqlPrompt.Cache.Filtering
{
	internal sealed class InclusionExclusionFilter
	{
		readonly ServerFilterType _filterType;
		readonly IEnumerable<ServerDatabasePair> _includeList;
		readonly IEnumerable<ServerDatabasePair> _excludeList;
		readonly IFilterPatternMatching _suggestionsFilterPatternMatching;
		readonly IFilteringConditionsProvider _includeFilteringConditionsProvider;
		readonly IFilteringConditionsProvider _excludeFilteringConditionsProvider;

		public InclusionExclusionFilter(IFilterPatternMatching suggestionsFilterPatternMatching, ISchemaNameHelper schemaNameHelper, ServerFilterType filterType,
			IEnumerable<ServerDatabasePair> includeList, IEnumerable<ServerDatabasePair> excludeList)
		{
			_filterType = filterType;
			_suggestionsFilterPatternMatching = suggestionsFilterPatternMatching;
			// Only the list for the active type is copied, with null becoming empty. The other
			// list stays null, and any other filter type leaves both null.
			switch (_filterType)
			{
				case ServerFilterType.Exclude:
					_excludeList = excludeList?.ToList() ?? Enumerable.Empty<ServerDatabasePair>();
					break;
				case ServerFilterType.Include:
					_includeList = includeList?.ToList() ?? Enumerable.Empty<ServerDatabasePair>();
					break;
			}
			// These two schema names are passed to both providers as schemas to ignore.
			var schemasToIgnore = new List<string>{ "sys", "INFORMATION_SCHEMA" };
			// Both providers are built whatever the filter type, so one of them receives a null
			// list.
			_includeFilteringConditionsProvider = new IncludeFilteringConditionsProvider(schemaNameHelper, schemasToIgnore, _includeList);
			_excludeFilteringConditionsProvider = new ExcludeFilteringConditionsProvider(schemaNameHelper, _suggestionsFilterPatternMatching, schemasToIgnore, _excludeList);
		}

		public ISchemaFilteringSqlConditionGenerator GetSchemaFilter()
		{
			return CreateObject<ISchemaFilteringSqlConditionGenerator>(
				() => new SchemaFilteringSqlConditionGenerator(_filterType, _suggestionsFilterPatternMatching, _includeFilteringConditionsProvider, _excludeFilteringConditionsProvider),
				() => new NoSchemaFilteringSqlConditionGenerator());
		}

		/// <summary>
		/// When filtering applies, the query factory limits its queries to the names of the given
		/// schemas through SchemaFilterGenerator.
		/// </summary>
		public IPopulationStepQueryFactory GetQueryFactory(ServerVersion serverVersion, IDictionary<int, ISchemaCandidate> schemas)
		{
			return CreateObject(
				() =>
				{
					var schemaFilterGenerator = new SchemaFilterGenerator(schemas);
					return PopulationStepQueryFactory.Create(serverVersion, schemaFilterGenerator);
				},
				() => PopulationStepQueryFactory.Create(serverVersion));
		}

		T CreateObject<T>(Func<T> shouldFilterCreationCallback, Func<T> shouldNotFilterCreationCallback)
		{
			// Filter types other than Include and Exclude never filter, so the null lists are not
			// touched in that case.
			var shouldFilter = _filterType switch
			{
				ServerFilterType.Include => _includeList.ContainsSchema(),
				ServerFilterType.Exclude => _excludeList.ContainsSchema(),
				_ => false
			};
			return shouldFilter
				? shouldFilterCreationCallback()
				: shouldNotFilterCreationCallback();
		}

		/// <summary>
		/// With Exclude, a server is dropped only if an entry matches its name and reports both
		/// MatchesAllDatabases and MatchesAllSchemas. With Include, once any entry has both, the
		/// server must match some entry's server pattern. Without such an entry, any non-empty
		/// include list admits every server. For example, a single entry whose MatchesAllDatabases
		/// is false admits all server names.
		/// </summary>
		public bool IncludeServer(string serverName)
		{
			var includeServer = _filterType switch
			{
				ServerFilterType.Exclude => !_excludeList.Any(filter => _suggestionsFilterPatternMatching.IsMatch(serverName, filter.Server) && filter.MatchesAllDatabases() && filter.MatchesAllSchemas()),
				ServerFilterType.Include => _includeList.Any(filter => filter.MatchesAllDatabases() && filter.MatchesAllSchemas())
					? _includeList.Any(filter => _suggestionsFilterPatternMatching.IsMatch(serverName, filter.Server))
					: _includeList.Any(),
				_ => true
			};
			return includeServer;
		}

		public bool IncludeDatabase(string serverName, string databaseName)
		{
			// master is always kept, before any list is consulted.
			if(databaseName == "master")
			{
				return true;
			}

			// With Exclude, a database is dropped if one entry matches both server and database
			// and MatchesAllSchemas. With Include, once any entry MatchesAllSchemas, the server
			// and database must match some entry. Otherwise any non-empty list keeps the database.
			var includeDatabase = _filterType switch
			{
				ServerFilterType.Exclude => !_excludeList.Any(filter => _suggestionsFilterPatternMatching.IsMatch(serverName, filter.Server)
					&& _suggestionsFilterPatternMatching.IsMatch(databaseName, filter.Database) && filter.MatchesAllSchemas()),
				ServerFilterType.Include => _includeList.Any(filter => filter.MatchesAllSchemas())
					? _includeList.Any(filter => _suggestionsFilterPatternMatching.IsMatch(serverName, filter.Server)
						&& _suggestionsFilterPatternMatching.IsMatch(databaseName, filter.Database))
					: _includeList.Any(),
				_ => true
			};
			return includeDatabase;
		}

		/// <summary>
		/// Builds a new filter with new pattern-matching and schema-name helpers on every call,
		/// copying the option lists again each time.
		/// </summary>
		public static bool IncludeServer(string serverName, IMetadataCacheOptions cacheOptions)
		{
			var filter = new InclusionExclusionFilter(new FilterPatternMatching(), new SchemaNameHelper(), cacheOptions.FilterServers,
				cacheOptions.IncludedServersAndDatabases, cacheOptions.ExcludedServersAndDatabases);
			return filter.IncludeServer(serverName);
		}

		public static bool IncludeDatabase(string serverName, string databaseName, IMetadataCacheOptions cacheOptions)
		{
			var filter = new InclusionExclusionFilter(new FilterPatternMatching(), new SchemaNameHelper(), cacheOptions.FilterServers,
				cacheOptions.IncludedServersAndDatabases, cacheOptions.ExcludedServersAndDatabases);
			return filter.IncludeDatabase(serverName, databaseName);
		}
	}
}
