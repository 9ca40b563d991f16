using System.Collections.Generic;
using ZalriLio.Oracle.Common;

namespace ZalriLio.Oracle.SchemaCompare.ObjectModel
{
	/// <summary>
	/// Fills one ISchemaCompareDatabase from a source (a live database, a scripts folder, a snapshot or nothing).
	/// DatabasePopulator calls Initialize, then SetDependencies, then Populate, and reads Database.
	/// </summary>
	public interface IPopulator : ZalriLio.Shared.Utils.ICancellable
	{
		IDatabaseIdentifier Identifier { get; }

		ISchemaCompareDatabase Database { get; }

		/// <summary>
		/// Limits population to the given object types; none means every type.
		/// </summary>
		void Initialize(params ObjectType[] objectsToPopulate);

		void SetDependencies(IEnumerable<Dependency> dependencies);

		void Populate();
	}

	/// <summary>
	/// A populator that can read the dependencies between objects of the given schemas.
	/// </summary>
	public interface IDependenciesPopulator
	{
		bool CanProcessDependencies { get; }

		IEnumerable<Dependency> GetDependencies(IEnumerable<string> schemas);
	}
}
