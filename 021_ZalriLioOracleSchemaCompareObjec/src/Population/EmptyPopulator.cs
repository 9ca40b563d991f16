/*
 * Builds an in-memory SchemaCompareDatabase with no schema objects, as a base to compare against.
 * The constructor stores the distinct schema names and applies the options, filtering data source
 * and version. Populate then records the schemas and adds one user privilege per schema before
 * marking the database populated. Cancelling, disposing and setting dependencies do nothing.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ICancellable = ZalriLio.Shared.Utils.ICancellable;
using StatusEventHandler = ZalriLio.Shared.Utils.StatusEventHandler;
using ZalriLio.Oracle.Common;
using ZalriLio.Oracle.Common.DataSources;
using ZalriLio.Oracle.SchemaCompare.ObjectModel.DatabaseObjects;
using ZalriLio.Oracle.Utils;

namespace ZalriLio.Oracle.SchemaCompare.ObjectModel.Population
{
    /// <summary>
    /// A populator which produces an empty set of objects to be used as a base comparison object
    /// </summary>
    public sealed class EmptyPopulator : IPopulator, IDependenciesPopulator, IDisposable, ICancellable
    {
        private readonly SchemaCompareDatabase m_Database;
        private readonly IReadOnlyCollection<string> m_Schemas;

        public EmptyPopulator(IEnumerable<string> schemas, IFilteringDataSource filteringDataSource, DatabaseVersion databaseVersion, Options options)
        {
            // Assigned through the SchemaObject type rather than an instance, so it sets the
            // options for SchemaObject as a whole, not just for this populator.
            SchemaObject.Options = options;
            // The HashSet drops duplicate names, so each schema gets exactly one entry and one
            // privilege below.
            m_Schemas = new HashSet<string>(schemas);

            m_Database = new SchemaCompareDatabase(Identifier)
            {
                IgnoreRules = filteringDataSource,
                DatabaseVersion = databaseVersion
            };
        }

        /// <summary>
        /// Each read returns a new EmptyIdentifier instance.
        /// </summary>
        public IDatabaseIdentifier Identifier => new EmptyIdentifier();

        /// <summary>
        /// The requested object types are ignored because no objects are ever read.
        /// </summary>
        public void Initialize(params ObjectType[] objectsToPopulate)
        {

        }

        public ICancellable CurrentCancellable => this;

        public ISchemaCompareDatabase Database => m_Database;

        public void Populate()
        {
            // Every schema is flagged true, and the list follows the HashSet's enumeration order.
            m_Database.Schemas = m_Schemas.Select(x => new KeyValuePair<string, bool>(x, true)).ToList();

            foreach (var schemaName in m_Schemas)
            {
                // One grant per schema: SYS grants INHERIT PRIVILEGES on the user with that
                // schema's name to PUBLIC, without grant or hierarchy option.
                var bckPrivilege = ObjectPrivilege.Factory(new ObjectPrivilege.InitializationContainer
                {
                    Grantee = "PUBLIC",
                    Owner = "SYS",
                    ObjectName = schemaName,
                    SubObjectName = null,
                    Grantable = false,
                    Hierarchy = false,
                    ScriptedType = "USER",
                    ObjectPrivilegeType = "INHERIT PRIVILEGES",
                    ObjectType = "USER",
                    BindingKey = null
                }, m_Schemas, EOPrType.Others);

                var userPrivilege = new UserObjectPrivileges(schemaName, bckPrivilege.ObjectName, m_Database);
                userPrivilege.TryAddPrivilege(bckPrivilege);
                
                var bindingKey = StringUtils.BuildFullyQualifiedName(schemaName,schemaName);
                m_Database.UserObjectPrivileges.Add(userPrivilege);
            }

            // Set only after the schema list and privileges are in place.
            m_Database.Populated = true;
        }

        public void CancelOperation()
        {
        }

        public StatusEventHandler Status { get; set; }
        public bool CanProcessDependencies => false;
        /// <summary>
        /// The schemas argument is ignored; this returns whatever the database already holds in
        /// Dependencies.
        /// </summary>
        public IEnumerable<Dependency> GetDependencies(IEnumerable<string> schemas)
        {
            return m_Database.Dependencies;
        }

        public void SetDependencies(IEnumerable<Dependency> objects) { }

        public void Dispose()
        {
        }
    }
}
