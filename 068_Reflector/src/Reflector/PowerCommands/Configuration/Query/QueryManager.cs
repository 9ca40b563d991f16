using System;
using System.Collections.Generic;
using System.Windows.Forms;

using Reflector.CodeModel;
using Reflector.PowerCommands.Commands.Base;
using Reflector.PowerCommands.Commands.Menus;
using Reflector.PowerCommands.Extensions;

namespace Reflector.PowerCommands.Configuration.Query
{
	/// <summary>
	/// Holds the registered queries and the host services needed to compile and run them;
	/// Initialize must run before any other member.
	/// </summary>
	internal static class QueryManager
	{
		#region Fields
		private static List<ReflectorQuery> queries = new List<ReflectorQuery>();
		private static IConfiguration configSection;
		private static IAssemblyBrowser assemblyBrowser;
		private static IAssemblyManager assemblyManager;
		private static IWindowManager windowManager;
		#endregion

		#region Methods
		/// <summary>
		/// Initializes the specified service provider.
		/// </summary>
		/// <param name="serviceProvider">The service provider.</param>
		public static void Initialize(IServiceProvider serviceProvider)
		{
			assemblyManager = (IAssemblyManager)serviceProvider.GetService(typeof(IAssemblyManager));
			assemblyBrowser = (IAssemblyBrowser)serviceProvider.GetService(typeof(IAssemblyBrowser));
			configSection = ((IConfigurationManager)serviceProvider.GetService(typeof(IConfigurationManager)))
				[QueryConfigSection.Name];
			windowManager = (IWindowManager)serviceProvider.GetService(typeof(IWindowManager));
		}

        public static ReflectorQuery GetByName(string queryName)
        {
            // Linear search with exact match; returns null when the name is not registered.
            foreach (var query in queries)
            {
                if (query.Name == queryName)
                {
                    return query;
                }
            }

            return null;
        }
		#endregion

		#region Properties
		/// <summary>
		/// Gets the config.
		/// </summary>
		/// <value>The config.</value>
		internal static IConfiguration Config
		{
			get { return configSection; }
		}

		/// <summary>
		/// Gets the queries.
		/// </summary>
		/// <value>The queries.</value>
		internal static List<ReflectorQuery> Queries
		{
			get { return queries; }
		}
		#endregion

		#region Query Management
		/// <summary>
		/// Adds the specified query.
		/// </summary>
		/// <param name="query">The query.</param>
		public static void AddQuery(ReflectorQuery query)
		{
			// Saves to the config section first, then refreshes the in-memory list from it so
			// Queries matches storage.
			configSection.AddSingleSetting(Queries, query);
			configSection.PopulateCache(Queries);

			OnQueryAdded(query);
		}

		/// <summary>
		/// Removes the query.
		/// </summary>
		/// <param name="query">The query.</param>
		public static void RemoveQuery(ReflectorQuery query)
		{
			configSection.RemoveSingleSetting(Queries, query);
			configSection.PopulateCache(Queries);

			OnQueryRemoved(query);
		}

		/// <summary>
		/// Occurs when [query added].
		/// </summary>
		public static EventHandler QueryAdded;

		/// <summary>
		/// Called when [query added].
		/// </summary>
		/// <param name="query">The query.</param>
		private static void OnQueryAdded(ReflectorQuery query)
		{
			// The sender is the query itself, not the manager.
			if (QueryAdded != null)
				QueryAdded(query, EventArgs.Empty);
		}

		/// <summary>
		/// Occurs when [query removed].
		/// </summary>
		public static EventHandler QueryRemoved;

		/// <summary>
		/// Called when [query removed].
		/// </summary>
		/// <param name="query">The query.</param>
		private static void OnQueryRemoved(ReflectorQuery query)
		{
			if (QueryRemoved != null)
				QueryRemoved(query, EventArgs.Empty);
		}
		#endregion

		#region Querying
		/// <summary>
		/// Compiles the specified query.
		/// </summary>
		/// <param name="query">The query.</param>
		public static void Compile(ReflectorQuery query)
		{
			var compiler = new QueryCompiler(query, new OutputControlFormatter(windowManager, 
				OutputQueryExecutor.OutputWindowName));

			compiler.Compile();
		}

        /// <summary>
        /// Executes the specified query.
        /// </summary>
        /// <param name="queryName">Name of the query.</param>
        public static void Execute(string queryName)
        {
            ReflectorQuery query = GetByName(queryName);

            if (query == null)
                throw new ArgumentOutOfRangeException("queryName",  "A command with this name does not exist.");

            Execute(query);
        }

		/// <summary>
		/// Executes the specified query.
		/// </summary>
		/// <param name="query">The query.</param>
		public static void Execute(ReflectorQuery query)
		{
            IQueryExecutor executor = CreateExecutor(query);

            executor.Execute();
		}
        #endregion

        #region Helpers

        private static IQueryExecutor CreateExecutor(ReflectorQuery query)
        {
            // Anything other than Window or DataView is written to a text file.
            if (query.OutputType == OutputTypeEnum.Window)
                return new OutputQueryExecutor(query, assemblyManager, assemblyBrowser, windowManager);

			if (query.OutputType == OutputTypeEnum.DataView)
				return new CodeIdentifierQueryExecutor(query, assemblyManager, assemblyBrowser, windowManager);

            return new TextFileQueryExecuter(query, assemblyManager, assemblyBrowser, windowManager);
        }

		/// <summary>
		/// Lazy; changes to Queries while enumerating will throw.
		/// </summary>
		public static IEnumerable<ReflectorQuery> GetMenuQueries()
		{
		    foreach (var query in Queries)
		    {
                if (query.ShowOnMenuAsBool)
                    yield return query;
		    }
		}

		#endregion
	}
}
