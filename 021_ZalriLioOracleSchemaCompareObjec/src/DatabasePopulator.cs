using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using ZalriLio.Legacy.ProgressTasks;
using ZalriLio.Shared.Utils;
using ZalriLio.Shared.Utils.Collections;
using ZalriLio.Shared.Utils.Exceptions;
using ZalriLio.Shared.Utils.Logging;
using ZalriLio.Oracle.SchemaCompare.ObjectModel.Interfaces;
using StatusEventArgs = ZalriLio.Legacy.ProgressTasks.StatusEventArgs;

namespace ZalriLio.Oracle.SchemaCompare.ObjectModel
{
	/// <summary>
	/// Populates a SchemaCompareDatabase object via an IPopulator implementation
	/// </summary>
	public sealed class DatabasePopulator : Cancellable, IDisposable
	{
		/// <summary>
		/// The populator for the first database (e.g. source)
		/// </summary>
		public IPopulator Populator1 { get { return m_Pop1; } }

		/// <summary>
		/// The populator for the second database (e.g. target)
		/// </summary>            
		public IPopulator Populator2 { get { return m_Pop2; } }

		private readonly IPopulator m_Pop1;
		private readonly IPopulator m_Pop2;
		private readonly IDictionary<string, string> m_Mapping;
		private readonly IMessageLogger m_Logger;
		private DependenciesPopulationHelper m_DepsHelper;
		private readonly bool m_IgnoreCrossSchemaDependencies;

		/// <summary>
		/// Construct
		/// </summary>
		/// <param name="db1Populator">IPopulator for database 1(e.g. source)</param>
		/// <param name="db2Populator">IPopulator for database 2 (e.g. target)</param>
		/// <param name="mapping"> A map of schemas from database 1 to database 2. Schemas not mapped have the same name in both databases</param>
		/// <param name="options"> Options for the comparison.</param>
		public DatabasePopulator(IPopulator db1Populator, IPopulator db2Populator, IDictionary<string, string> mapping, Options options)
		{
			if (db1Populator == null)
			{
				throw new ArgumentNullException(nameof(db1Populator));
			}
			if (db2Populator == null)
			{
				throw new ArgumentNullException(nameof(db2Populator));
			}
			if (mapping == null)
			{
				throw new ArgumentNullException(nameof(mapping));
			}

			try
			{
				// Building a set from the mapped target names throws on a duplicate, so two source
				// schemas mapped to one target schema are rejected before any field is set.
				new Set<string>(mapping.Values); // just used to check that all values are unique
			}
			catch (Exception ex) when (ex is ArgumentException || ex is DataCompareException<ArgumentException>)
			{
				throw new ArgumentException("Multiple source schemas mapped to the same target schema.");
			}

			m_Mapping = mapping;
			m_Pop1 = db1Populator;
			m_Pop2 = db2Populator;
			m_IgnoreCrossSchemaDependencies = options[Option.IgnoreCrossSchemaDependencies];
			m_Logger = LogManager.GetLogger(nameof(DatabasePopulator));
		}

		/// <summary>
		/// ISchemaCompareDatabase for database 1 (e.g. source)
		/// </summary>
		public ISchemaCompareDatabase Database1
		{
			get
			{
				return m_Pop1.Database;
			}
		}

		/// <summary>
		/// ISchemaCompareDatabase for database 2 (e.g. target)
		/// </summary>
		public ISchemaCompareDatabase Database2
		{
			get
			{
				return m_Pop2.Database;
			}
		}

		/// <summary>
		/// Creates the Database objects and populate each objects properties and children
		/// </summary>
		/// <returns>The database objects.</returns>
		public PopulationResult Populate()
		{
			// Order matters: dependencies are read and handed to both populators before either
			// database is populated, and the ghost sets filled here are pruned afterwards.
			Initialize();

			PopulateDependencies();

			ISchemaCompareDatabase db1 = PopulateDatabase1();
			ISchemaCompareDatabase db2 = PopulateDatabase2();

			return new PopulationResult(db1, db2);
		}

		/// <summary>
		/// Initializes both database populators and reads the dependencies for each database.
		/// </summary>
		public void Initialize(params ObjectType[] objectTypes)
		{
			OnStatus(new StatusEventArgs("Initializing database factories"));

			ZalriLio.Shared.Utils.Utils.Log.Info("Populating databases. Source: " + m_Pop1.Identifier + " Target: " + m_Pop2.Identifier);
			ZalriLio.Shared.Utils.Utils.Log.Info("Program version " + Assembly.GetAssembly(typeof(SchemaCompareDatabase)).GetName().Version);

			// Created here rather than in the constructor, so PopulateDependencies and the ghost
			// getters need Initialize to have run first.
			m_DepsHelper = new DependenciesPopulationHelper(m_Pop1, m_Pop2, m_Mapping, m_IgnoreCrossSchemaDependencies);

			try
			{
				// Registered as children only for the call so a cancellation reaches both
				// populators; the finally block detaches them even when initialization throws.
				AddChildCancellable(m_Pop1);
				AddChildCancellable(m_Pop2);
				m_Pop1.Initialize(objectTypes);
				m_Pop2.Initialize(objectTypes);
			}
			finally
			{
				RemoveChildCancellable(m_Pop1);
				RemoveChildCancellable(m_Pop2);
			}
		}

		/// <summary>
		/// Gets child dependencies.
		/// </summary>
		public void PopulateDependencies()
		{
			// Guard against calling out of order; the helper exists only after Initialize.
			if (m_DepsHelper == null)
				throw new InvalidOperationException($"{nameof(Initialize)} has not been called");

			try
			{
				AddChildCancellable(m_DepsHelper);
				var sw = System.Diagnostics.Stopwatch.StartNew();
				m_DepsHelper.PopulateDependencies(out var deps1, out var deps2);
				sw.Stop();
				m_Logger.Debug($"Total time populating dependencies was {sw.ElapsedMilliseconds} ms");

				OnStatus(new StatusEventArgs("Setting dependent objects"));
				m_Pop1.SetDependencies(deps1);
				m_Pop2.SetDependencies(deps2);
			}
			finally
			{
				RemoveChildCancellable(m_DepsHelper);
			}
		}

		/// <summary>
		/// Gets any objects referenced in dependencies in this database, but not in the database itself
		/// </summary>
		public ZalriLio.Shared.Utils.Collections.ISet<ObjectReference> GetGhostObjects1()
		{
			// Wraps the live set, so the result reflects later pruning by PopulateDatabase1.
			return new ReadOnlySetWrapper<ObjectReference>(m_DepsHelper.Pop1Ghosts);
		}

		/// <summary>
		/// Gets any objects referenced in dependencies in the other database, but not in this database
		/// </summary>
		public ZalriLio.Shared.Utils.Collections.ISet<ObjectReference> GetGhostObjects2()
		{
			return new ReadOnlySetWrapper<ObjectReference>(m_DepsHelper.Pop2Ghosts);
		}

		/// <summary>
		/// Populates the ISchemaCompareDatabase object for database 1 (e.g. source)
		/// </summary>
		public ISchemaCompareDatabase PopulateDatabase1()
		{
			// Removes from the ghost set any referenced object that population found in this
			// database.
			return PopulateDatabase(m_Pop1, m_DepsHelper.Pop1Ghosts);
		}

		/// <summary>
		/// Populates the ISchemaCompareDatabase object for database 2 (e.g. target)
		/// </summary>
		public ISchemaCompareDatabase PopulateDatabase2()
		{
			return PopulateDatabase(m_Pop2, m_DepsHelper.Pop2Ghosts);
		}

		private ISchemaCompareDatabase PopulateDatabase(IPopulator populator, ICollection<ObjectReference> ghosts)
		{
			try
			{
				AddChildCancellable(populator);
				populator.Populate();

				// Must follow Populate, because existence is checked against the filled model's
				// collections.
				FilterGhosts(populator.Database, ghosts);

				return populator.Database;
			}
			finally
			{
				RemoveChildCancellable(populator);
			}
		}

		private static void FilterGhosts(ISchemaCompareDatabase database, ICollection<ObjectReference> ghosts)
		{
			// Iterates a snapshot because entries are removed from the same collection inside the
			// loop.
			foreach (var ghost in ghosts.ToArray()) // must avoid concurrent modification
			{
				if (ObjectExists(database, ghost))
				{
					ghosts.Remove(ghost);
				}
			}
		}

		private static bool ObjectExists(ISchemaCompareDatabase database, ObjectReference objRef)
		{
			// Only these object types can be matched; any other type stays a ghost because the
			// default returns false.
			switch (objRef.ObjectType)
			{
				case ObjectType.Table:
					return database.Tables.Contains(objRef.Schema, objRef.Name);
				case ObjectType.View:
					return database.Views.Contains(objRef.Schema, objRef.Name);
				case ObjectType.Index:
					return database.Indexes.Contains(objRef.Schema, objRef.Name);
				case ObjectType.Function:
					return database.Functions.Contains(objRef.Schema, objRef.Name);
				case ObjectType.Procedure:
					return database.Procedures.Contains(objRef.Schema, objRef.Name);
				case ObjectType.Package:
					return database.Packages.Contains(objRef.Schema, objRef.Name);
				case ObjectType.PackageBody:
					return database.PackageBodies.Contains(objRef.Schema, objRef.Name);
				case ObjectType.Type:
					return database.Types.Contains(objRef.Schema, objRef.Name);
				default:
					return false;
			}
		}

		/// <summary>
		/// Performs clean-up.
		/// </summary>
		public void Dispose()
		{
			// Casts the populators to IDisposable, so a populator that does not implement it
			// throws here.
			if (m_Pop1 != null) ((IDisposable)m_Pop1).Dispose();
			if (m_Pop2 != null) ((IDisposable)m_Pop2).Dispose();
		}
	}
}
