using System;
using System.IO;
using System.Reflection;

using Reflector.CodeModel;
using Reflector.PowerCommands.Commands.Base;
using Reflector.PowerCommands.Commands.Menus;

namespace Reflector.PowerCommands.Configuration.Query
{
    /// <summary>
    /// Loads a compiled query library and creates its GeneratedQuery type.
    /// </summary>
    class QueryActivator
    {
        /// <summary>
        /// Creates an instance of an assembly from its data.
        /// </summary>
        /// <param name="query">the query to instantiate.</param>
        /// <returns>An instantiated assembly manager query.</returns>
        public static IAssemblyManagerQuery CreateInstance(ReflectorQuery query)
        {
            

            if (!File.Exists(query.DllPath))
                throw new FileNotFoundException(query.DllPath + " does not exist.");

			// Loading from bytes rather than the path leaves the file unlocked, so the query can
			// be recompiled to the same path.
			var source = File.ReadAllBytes(query.DllPath);
			Assembly asm = AppDomain.CurrentDomain.Load(source);

            // GeneratedQuery is the fixed, namespace-less class name emitted by QueryCompiler; if
            // it is missing, type is null and CreateInstance throws.
            Type type = asm.GetType("GeneratedQuery");
            
            // Returns null if the type does not implement IAssemblyManagerQuery.
            return Activator.CreateInstance(type) as IAssemblyManagerQuery;
        }

        /// <summary>
        /// Creates an instance of an assembly from its data.
        /// </summary>
        /// <param name="queryName">the name of the query to instantiate.</param>
        /// <returns>An instantiated assembly manager query.</returns>
        public static IAssemblyManagerQuery CreateInstance(string queryName)
        {
            var query = QueryManager.GetByName(queryName);

            // Names are matched exactly and case-sensitively; the first query with that name wins.
            if (query == null)
                throw new ArgumentOutOfRangeException("queryName", "A command with this name does not exist.");

            return CreateInstance(query);
        }
    }
}
