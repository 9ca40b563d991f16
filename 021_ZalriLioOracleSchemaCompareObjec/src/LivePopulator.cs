using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using ZalriLio.Oracle.Common;
using ZalriLio.Oracle.Common.DataSources;
using ZalriLio.Oracle.SchemaCompare.ObjectModel.DatabaseObjects;
using ZalriLio.Oracle.SchemaCompare.ObjectModel.Interfaces;
using ZalriLio.Legacy.ProgressTasks;
using ZalriLio.Shared.Utils;
using ICancellable = ZalriLio.Shared.Utils.ICancellable;

namespace ZalriLio.Oracle.SchemaCompare.ObjectModel
{
    /// <summary>
    /// This populator will use a connection to a live database to populate a model of that database.
    /// Please remember to dispose of instances of this class.
    /// </summary>
    public sealed class LivePopulator : Cancellable, IPopulator, IDependenciesPopulator, IDisposable
    {
        public LivePopulator(ILiveDataSource dataSource, IEnumerable<string> schemas,
            Options options, bool checkForData, bool populateDependencies, IFilteringDataSource filteringDataSource,
            IDatabaseAdapterFactory databaseAdapterFactory
            )
        {
            // The options are assigned to a static on SchemaObject, so every instance in the
            // process shares the most recently constructed populator's options.
            DatabaseObjects.SchemaObject.Options = options;
            // Make sure all supplied data is stored in this instance
            m_DataSource = dataSource;
            m_Options = options;
            m_CheckForData = checkForData;
            m_PopulateDependencies = populateDependencies;

            // Get the database Identifier
            m_Identifier = dataSource.GetDatabaseIdentifier();

            // Read once here so dependency population uses the value in force at construction.
            m_IgnoreCrossSchemaDependencies = options[Option.IgnoreCrossSchemaDependencies];
            // Create Factory options
            m_Factory = new DatabaseFactory(m_Identifier, CreateExecutor, schemas, options, checkForData, populateDependencies, filteringDataSource, true);

            m_FilteringDataSource = filteringDataSource;
            m_DatabaseAdapterFactory = databaseAdapterFactory;
        }

        /// <summary>
        /// Hands out script executors to the factory. It returns null once disposal has begun, so
        /// callers must handle a null executor.
        /// </summary>
        private IScriptExecutor CreateExecutor()
        {
            DatabaseReader reader;
            lock (m_Readers)
            {
                if (m_Disposing)
                    return null;

                // An initialized reader is cloned through CreateInitialized rather than building a
                // fresh DatabaseReader, which skips repeating its setup.
                reader = m_Readers.FirstOrDefault(r => r.Initialized);
            }

            // The reader is created outside the lock so a slow connection setup does not block
            // Dispose or other callers.
            reader = reader == null ? new DatabaseReader(m_DataSource, m_Options, m_CheckForData,
                m_FilteringDataSource, m_DatabaseAdapterFactory) : reader.CreateInitialized();

            lock (m_Readers)
            {
                // Dispose may have run while the reader was being built. A reader created after
                // that point is disposed here and never added, because nothing would dispose it
                // later.
                if (m_Disposing)
                {
                    reader.Dispose();
                    return null;
                }

                m_Readers.Add(reader);

                return reader;
            }
        }

        /// <summary>
        /// This constructor takes an executor factory directly and sets no data source, options or
        /// filtering source. Dependency methods throw on instances built this way unless
        /// populateDependencies is true.
        /// </summary>
        internal LivePopulator(IDatabaseIdentifier identifier, Func<IScriptExecutor> scriptExecutorFactory, IEnumerable<string> schemas,
            Options options, bool checkForData, bool populateDependencies, IFilteringDataSource filteringDataSource,
            IDatabaseAdapterFactory databaseAdapterFactory)
        {
            m_Identifier = identifier;
            m_DatabaseAdapterFactory = databaseAdapterFactory;
            m_PopulateDependencies = populateDependencies;

            m_IgnoreCrossSchemaDependencies = options[Option.IgnoreCrossSchemaDependencies];
            // Create Factory options
            m_Factory = new DatabaseFactory(m_Identifier, scriptExecutorFactory, schemas, options, checkForData, populateDependencies, filteringDataSource, true);
        }

        /// <summary>
        /// Gets the set of schemas assigned to this database instance.
        /// </summary>
        public ZalriLio.Shared.Utils.Collections.ISet<string> Schemas
        {
            get { return m_Factory.Schemas; }
        }

        public IDatabaseIdentifier Identifier
        {
            get { return m_Identifier; }
        }
        /// <summary>
        /// Gets a reference to the SchemaCompareDatabase built by this instance.
        /// </summary>
        public SchemaCompareDatabase Database
        {
            get { return m_Factory.Database; }
        }

        public IFilteringDataSource FilteringDataSource
        {
            get { return m_FilteringDataSource; }
        }
        /// <summary>
        /// Perform any preliminary setup required with a single call.
        /// </summary>
        /// <param name="limitTypesToPopulate">
        /// Object types to populate.
        /// If this array is non-empty, only objects of these types will be populated.
        /// If the array is empty, all supported object types will be populated if found in the schemas.
        /// </param>
        public void Initialize(params ObjectType[] limitTypesToPopulate)
        {
            // The factory is registered as a child before it initializes, so a cancel during
            // initialization reaches it.
            AddChildCancellable(m_Factory);
            
            m_Factory.Initialize(limitTypesToPopulate);
            m_HasInitialized = true;
        }

        /// <summary>
        /// Populate and return dependencies.
        /// </summary>
        /// <exception cref="InvalidOperationException">If dependency population was not enabled, or the instance has not been initialized.</exception>
        public IEnumerable<Dependency> PopulateDependencies()
        {
            if (!m_PopulateDependencies)
                throw new InvalidOperationException("Attempt to populate dependencies when populateDependencies set to false");
            if (!m_HasInitialized)
                throw new InvalidOperationException("This LivePopulator has not been initialized");

            // Dependencies are passed to the factory before the populated flag is set. If this
            // call throws, Populate will try dependency population again.
            var deps = DependenciesPopulationHelper.GetSingleDependencies(this, Schemas, m_IgnoreCrossSchemaDependencies, CheckCancel);
            m_Factory.SetDependencies(deps);
            m_HasPopulatedDeps = true;

            return deps;
        }

        /// <summary>
        /// Populates the database model and returns it.
        /// </summary>
        /// <exception cref="InvalidOperationException">If the instance has not been initialized.</exception>
        public SchemaCompareDatabase Populate()
        {
            if (!m_HasInitialized)
                throw new InvalidOperationException("This LivePopulator has not been initialized");

            // Dependencies are loaded on demand when enabled and not already supplied, either by
            // PopulateDependencies or through IPopulator.SetDependencies.
            if (!m_HasPopulatedDeps && m_PopulateDependencies)
            {
                PopulateDependencies();
            }

            m_Factory.Populate();
            return m_Factory.Database;
        }

        public ICancellable CurrentCancellable { get { return m_Factory; } }

        ISchemaCompareDatabase IPopulator.Database
        {
            get { return Database; }
        }

        bool IDependenciesPopulator.CanProcessDependencies
        {
            get { return true; }
        }

        IEnumerable<Dependency> IDependenciesPopulator.GetDependencies(IEnumerable<string> schemas)
        {
            if (!m_PopulateDependencies)
                throw new InvalidOperationException("Attempt to use dependencies when populateDependencies set to false");
            if (!m_HasInitialized)
                throw new InvalidOperationException("This LivePopulator has not been initialized");

            return m_Factory.GetDependencies(schemas);
        }

        void IPopulator.SetDependencies(IEnumerable<Dependency> objs)
        {
            if (!m_PopulateDependencies)
                throw new InvalidOperationException("Attempt to set dependencies when populateDependencies set to false");
            if (!m_HasInitialized)
                throw new InvalidOperationException("This LivePopulator has not been initialized");
            m_Factory.SetDependencies(objs);
            m_HasPopulatedDeps = true;
        }

        void IPopulator.Populate()
        {
            Populate();
        }

        /// <summary>
        /// Cleans up resources.
        /// </summary>
        public void Dispose()
        {
            // This takes the same lock as CreateExecutor, so a reader is either added before the
            // flag is set and disposed here, or it sees the flag and disposes itself.
            lock (m_Readers)
            {
                // Repeated calls do nothing.
                if (m_Disposing) return;

                m_Disposing = true;

                DatabaseReader dr;
                while (m_Readers.TryTake(out dr)) // take all
                {
                    dr.Dispose();
                }
            }
        }

        private readonly ConcurrentBag<DatabaseReader> m_Readers = new ConcurrentBag<DatabaseReader>();
        private readonly ILiveDataSource m_DataSource;
        private readonly Options m_Options;
        private readonly bool m_CheckForData, m_PopulateDependencies;
        private readonly DatabaseFactory m_Factory;
        private readonly IDatabaseAdapterFactory m_DatabaseAdapterFactory;
        private readonly IDatabaseIdentifier m_Identifier;
        private readonly IFilteringDataSource m_FilteringDataSource;
        private readonly bool m_IgnoreCrossSchemaDependencies;
        private bool m_HasInitialized, m_HasPopulatedDeps, m_Disposing;
    }
}
