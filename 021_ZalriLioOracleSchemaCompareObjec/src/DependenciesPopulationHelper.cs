using System;
using System.Collections.Generic;
using System.Linq;
using ZalriLio.Shared.Utils;
using ZalriLio.Shared.Utils.Collections;

namespace ZalriLio.Oracle.SchemaCompare.ObjectModel
{
	/// <summary>
	/// Reads the dependencies of the two databases of a comparison. Each populator is handed its
	/// own dependencies and the other database's, with the schemas mapped to its own names, so both
	/// read the same objects from outside the compared schemas. The objects those dependencies
	/// reference are kept as each side's ghosts until population finds them.
	/// </summary>
	internal sealed class DependenciesPopulationHelper : Cancellable
	{
		private readonly IPopulator m_Pop1;
		private readonly IPopulator m_Pop2;
		private readonly IDictionary<string, string> m_Mapping;
		private readonly bool m_IgnoreCrossSchemaDependencies;

		public DependenciesPopulationHelper(IPopulator pop1, IPopulator pop2, IDictionary<string, string> mapping, bool ignoreCrossSchemaDependencies)
		{
			m_Pop1 = pop1;
			m_Pop2 = pop2;
			m_Mapping = mapping;
			m_IgnoreCrossSchemaDependencies = ignoreCrossSchemaDependencies;
		}

		/// <summary>
		/// Objects referenced by the dependencies handed to database 1; DatabasePopulator removes
		/// those it finds once database 1 is populated.
		/// </summary>
		public Set<ObjectReference> Pop1Ghosts { get; } = new Set<ObjectReference>();

		/// <summary>
		/// The same for database 2.
		/// </summary>
		public Set<ObjectReference> Pop2Ghosts { get; } = new Set<ObjectReference>();

		public void PopulateDependencies(out IEnumerable<Dependency> deps1, out IEnumerable<Dependency> deps2)
		{
			OnStatus(new StatusEventArgs("Reading dependencies"));
			var own1 = GetDependencies(m_Pop1);
			var own2 = GetDependencies(m_Pop2);

			// Schemas not in the mapping have the same name in both databases.
			var reverse = m_Mapping.ToDictionary(p => p.Value, p => p.Key);
			var all1 = new Dependencies();
			var all2 = new Dependencies();
			foreach (var dep in own1)
			{
				all1.Add(dep);
				all2.Add(Map(dep, m_Mapping));
			}
			foreach (var dep in own2)
			{
				all2.Add(dep);
				all1.Add(Map(dep, reverse));
			}

			Pop1Ghosts.Clear();
			Pop2Ghosts.Clear();
			foreach (var dep in all1)
				Pop1Ghosts.AddIfNotExists(dep.Referenced);
			foreach (var dep in all2)
				Pop2Ghosts.AddIfNotExists(dep.Referenced);

			deps1 = all1.ToList();
			deps2 = all2.ToList();
		}

		private IEnumerable<Dependency> GetDependencies(IPopulator populator)
		{
			// A populator that cannot read dependencies (a scripts folder, an empty database) adds none.
			var depsPopulator = populator as IDependenciesPopulator;
			if (depsPopulator == null || !depsPopulator.CanProcessDependencies)
				return Enumerable.Empty<Dependency>();

			var schemas = populator.Database.Schemas.Where(s => s.Value).Select(s => s.Key).ToList();
			return GetSingleDependencies(depsPopulator, schemas, m_IgnoreCrossSchemaDependencies, CheckCancel);
		}

		private static Dependency Map(Dependency dep, IDictionary<string, string> mapping)
		{
			return new Dependency(Map(dep.Referencing, mapping), Map(dep.Referenced, mapping));
		}

		private static ObjectReference Map(ObjectReference obj, IDictionary<string, string> mapping)
		{
			return mapping.TryGetValue(obj.Schema, out var schema) ? new ObjectReference(obj.ObjectType, schema, obj.Name) : obj;
		}

		/// <summary>
		/// The dependencies of one database's schemas. When cross-schema dependencies are ignored,
		/// only those whose two objects both stand in the given schemas are kept.
		/// </summary>
		public static List<Dependency> GetSingleDependencies(IDependenciesPopulator populator, IEnumerable<string> schemas, bool ignoreCrossSchemaDependencies, Action checkCancel)
		{
			var schemaSet = new HashSet<string>(schemas);
			var deps = new List<Dependency>();
			foreach (var dep in populator.GetDependencies(schemaSet))
			{
				checkCancel();
				if (ignoreCrossSchemaDependencies &&
				    !(schemaSet.Contains(dep.Referencing.Schema) && schemaSet.Contains(dep.Referenced.Schema)))
					continue;
				deps.Add(dep);
			}
			return deps;
		}
	}
}
