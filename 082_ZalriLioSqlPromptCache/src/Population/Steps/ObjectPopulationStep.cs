/*
 * Builds schema-level candidates for one database from the rows of the object query, in two
 * passes. Populate runs the query and hands each row to AddObjectToSchema. That method creates
 * tables, views, routines, rules, sequences, queues and standalone defaults under their schema,
 * and records each of them by id in the shared object map. Table-bound objects, namely triggers,
 * foreign keys, and check, unique, default and primary-key constraints, are held back as SysObject
 * records instead. PendingObjects then attaches these to their owning table, which works because
 * every table has been registered by the end of the first pass. The schema map must be filled
 * before this step runs.
 */
using System.Collections.Generic;
using System.Data;
using ZalriLio.SqlPrompt.Cache.Candidates;
using ZalriLio.SqlPrompt.Cache.Population.Steps.Queries;
using ZalriLio.SqlPrompt.Cache.Population.Steps.Queries.Objects;
using ZalriLio.SqlPrompt.Metadata.CandidateInterfaces;
using ZalriLio.SqlPrompt.Metadata.Metadata_Interfaces;
using log4net;
using ZalriLio.SqlPrompt.Core.Logging;

namespace ZalriLio.SqlPrompt.Cache.Population.Steps
{
    internal sealed class ObjectPopulationStep : IDatabasePopulationStep
    {
        private static readonly ILog s_Log = LogService.GetLogger(typeof(ObjectPopulationStep));

        /// <summary>
        /// Supplies the object query; the system-schema flag is passed straight through to it.
        /// </summary>
        private readonly IPopulationStepQueryFactory _queryFactory;

        /// <summary>
        /// Schemas by id, only read here: each row's OwnerId is looked up in this map to find the
        /// schema it belongs to.
        /// </summary>
        private readonly IDictionary<int, ISchemaCandidate> _schemas;

        /// <summary>
        /// Receives an empty column map, keyed by object id, for every table, view and table-valued
        /// function created here.
        /// </summary>
        private readonly IDictionary<int, IDictionary<int, IColumnCandidate>> _tableColumns;

        /// <summary>
        /// Shared map from object id to candidate, written for every object created and read in the
        /// second pass to find a table by its id.
        /// </summary>
        private readonly IDictionary<int, IDbObject> _objects;

        private readonly bool _includeSysSchemaObjects;

        public ObjectPopulationStep(IPopulationStepQueryFactory queryFactory, IDictionary<int, ISchemaCandidate> schemas, IDictionary<int, IDictionary<int, IColumnCandidate>> tableColumns, IDictionary<int, IDbObject> objects, bool includeSysSchemaObjects)
        {
            _queryFactory = queryFactory;
            _schemas = schemas;
            _tableColumns = tableColumns;
            _objects = objects;
            _includeSysSchemaObjects = includeSysSchemaObjects;
        }

        public string Name => "objects";

        /// <summary>
        /// Returns the number of rows the query produced, not the number of candidates created,
        /// since skipped rows, 'SN' rows and unmatched codes add nothing.
        /// </summary>
        public long Populate(IDbCommand command)
        {
            IQuery<DatabaseObject> objectQuery = _queryFactory.CreateObjectQuery(_includeSysSchemaObjects);
            ICollection<DatabaseObject> objects = objectQuery.Execute(command);
            // Table-bound objects are gathered here because their owning table may appear later in
            // the same result set.
            List<SysObject> pendingSysObjects = new List<SysObject>();
            foreach (DatabaseObject databaseObject in objects)
            {
                AddObjectToSchema(databaseObject, pendingSysObjects);
            }
            // Runs only after every row has been seen, so each table owner id can be resolved in
            // _objects whatever order the rows arrived in.
            PendingObjects(pendingSysObjects);

            return objects.Count;
        }

        /// <summary>
        /// Second pass: attaches each held-back object to the table named by its TableOwner id,
        /// then registers the new candidate in _objects under the object's own id.
        /// </summary>
        private void PendingObjects(List<SysObject> pendingSysObjects)
        {
            foreach (SysObject obj in pendingSysObjects)
            {
                // The owner must be present and be a table candidate; a missing id or any other
                // kind of candidate skips the record.
                if (!_objects.TryGetValue(obj.TableOwner, out var value) || !(value is ITableCandidate tableCandidate))
                {
                    // A missing owner is logged for every type except primary keys, which are
                    // dropped without a message.
                    if (obj.SqlType != "PK")
                    {
                        s_Log.Warn($"Couldn't find table owner {obj.TableOwner} for {obj.Name}.");
                    }
                    continue;
                }
                // Codes are matched exactly, including the trailing space of one-letter codes such
                // as "F "; a code with no case here is dropped without a message.
                switch (obj.SqlType)
                {
                    // Foreign keys and triggers keep the object id and a reference to their table,
                    // while the constraint candidates below are built from the name alone.
                    case "F ":
                        {
                            IForeignKey foreignKey = new ForeignKeyCandidate(obj.Id, obj.Name, tableCandidate);

                            tableCandidate.AddForeignKey(foreignKey);
                            // IDictionary.Add rejects a key already present, so each object id may
                            // appear only once across both passes.
                            _objects.Add(obj.Id, foreignKey);
                            break;
                        }
                    case "TR":
                        {
                            ITriggerCandidate trigger = new DmlTriggerCandidate(obj.Id, obj.Name, tableCandidate);

                            tableCandidate.AddTrigger(trigger);
                            _objects.Add(obj.Id, trigger);
                            break;
                        }
                    case "C ":
                        {
                            IConstraintCandidate checkConstraint = new CheckConstraintCandidate(obj.Name);

                            tableCandidate.AddConstraint(checkConstraint);
                            _objects.Add(obj.Id, checkConstraint);
                            break;
                        }
                    case "UQ":
                        {
                            IConstraintCandidate uniqueConstraint = new UniqueConstraintCandidate(obj.Name);

                            tableCandidate.AddConstraint(uniqueConstraint);
                            _objects.Add(obj.Id, uniqueConstraint);
                            break;
                        }
                    // Only defaults bound to a table reach this list; standalone defaults were
                    // already created in the first pass.
                    case "D ":
                        {
                            IConstraintCandidate defaultConstraint = new DefaultConstraintCandidate(obj.Name);

                            tableCandidate.AddConstraint(defaultConstraint);
                            _objects.Add(obj.Id, defaultConstraint);
                            break;
                        }
                    case "PK":
                        {
                            IConstraintCandidate primaryKey = new PrimaryKeyCandidate(obj.Name);

                            tableCandidate.AddConstraint(primaryKey);
                            _objects.Add(obj.Id, primaryKey);
                            break;
                        }
                }
            }
        }

        /// <summary>
        /// First pass for one row: finds its schema, builds the candidate for its type code, and
        /// registers it under that schema and in _objects.
        /// </summary>
        private void AddObjectToSchema(DatabaseObject databaseObject, List<SysObject> pendingSysObjects)
        {
            IDbObject dbObject = null;
            // If the schema is unknown, rows with one of the listed codes are logged and skipped;
            // any other code carries on with a null schema.
            if (!_schemas.TryGetValue(databaseObject.OwnerId, out var schemaCandidate))
            {
                switch (databaseObject.SQLType)
                {
                    case "U ":
                    case "S ":
                    case "V ":
                    case "P ":
                    case "X ":
                    case "FN":
                    case "TF":
                    case "IF":
                    case "D ":
                    case "R ":
                    case "TR":
                    case "SO":
                    case "F ":
                    case "PK":
                        {
                            string text = $"Could not find schema {databaseObject.OwnerId} for {databaseObject.Name}";
                            s_Log.Warn(text);
                            return;
                        }
                }
            }
            // Each code maps to one candidate type; triggers, foreign keys, primary keys, check
            // and unique constraints, and table-bound defaults go to the pending list instead.
            switch (databaseObject.SQLType)
            {
                case "U ":
                    dbObject = new TableCandidate(databaseObject.Name, schemaCandidate);
                    _tableColumns.Add(databaseObject.Id, new Dictionary<int, IColumnCandidate>());
                    break;
                case "S ":
                    // systemFlag marks the table as a system table; views and procedures take the
                    // row's own IsSystemObject value instead.
                    dbObject = new TableCandidate(databaseObject.Name, schemaCandidate, systemFlag: true);
                    _tableColumns.Add(databaseObject.Id, new Dictionary<int, IColumnCandidate>());
                    break;
                case "V ":
                    dbObject = new ViewCandidate(databaseObject.Id, databaseObject.Name, schemaCandidate, databaseObject.IsSystemObject);
                    _tableColumns.Add(databaseObject.Id, new Dictionary<int, IColumnCandidate>());
                    break;
                case "P ":
                case "X ":
                    dbObject = new StoredProcedureCandidate(databaseObject.Id, databaseObject.Name, schemaCandidate, databaseObject.IsSystemObject);
                    break;
                case "PC":
                    dbObject = new CLRStoredProcedureCandidate(databaseObject.Id, databaseObject.Name, schemaCandidate, databaseObject.IsSystemObject);
                    break;
                case "FN":
                    dbObject = new ScalarFunctionCandidate(databaseObject.Id, databaseObject.Name, schemaCandidate);
                    break;
                case "AF":
                    dbObject = new AggregateFunctionCandidate(databaseObject.Id, databaseObject.Name, schemaCandidate);
                    break;
                case "FS":
                    dbObject = new CLRFunctionCandidate(databaseObject.Id, databaseObject.Name, schemaCandidate);
                    break;
                case "TF":
                case "IF":
                    dbObject = new TableValuedFunctionCandidate(databaseObject.Id, databaseObject.Name, schemaCandidate);
                    _tableColumns.Add(databaseObject.Id, new Dictionary<int, IColumnCandidate>());
                    break;
                case "FT":
                    dbObject = new TableValuedCLRFunctionCandidate(databaseObject.Id, databaseObject.Name, schemaCandidate);
                    _tableColumns.Add(databaseObject.Id, new Dictionary<int, IColumnCandidate>());
                    break;
                case "TR":
                    pendingSysObjects.Add(new SysObject(databaseObject.OwnerId, databaseObject.Name, databaseObject.SQLType, databaseObject.Id, databaseObject.TableOwnerId));
                    break;
                case "D ":
                    // A TableOwnerId of 0 means the default has no owning table. For example,
                    // TableOwnerId 0 gives a DefaultCandidate in the schema, while TableOwnerId
                    // 117 queues a default constraint for table 117.
                    if (databaseObject.TableOwnerId == 0)
                    {
                        dbObject = new DefaultCandidate(databaseObject.Id, databaseObject.Name, schemaCandidate);
                    }
                    else
                    {
                        pendingSysObjects.Add(new SysObject(databaseObject.OwnerId, databaseObject.Name, databaseObject.SQLType, databaseObject.Id, databaseObject.TableOwnerId));
                    }
                    break;
                case "R ":
                    dbObject = new RuleCandidate(databaseObject.Id, databaseObject.Name, schemaCandidate);
                    break;
                case "F ":
                    pendingSysObjects.Add(new SysObject(databaseObject.OwnerId, databaseObject.Name, databaseObject.SQLType, databaseObject.Id, databaseObject.TableOwnerId));
                    break;
                case "PK":
                    pendingSysObjects.Add(new SysObject(databaseObject.OwnerId, databaseObject.Name, databaseObject.SQLType, databaseObject.Id, databaseObject.TableOwnerId));
                    break;
                case "SO":
                    dbObject = new SequenceCandidate(databaseObject.Id, databaseObject.Name, schemaCandidate);
                    break;
                case "C ":
                case "UQ":
                    pendingSysObjects.Add(new SysObject(databaseObject.OwnerId, databaseObject.Name, databaseObject.SQLType, databaseObject.Id, databaseObject.TableOwnerId));
                    break;
                case "SQ":
                    dbObject = new QueueCandidate(databaseObject.Id, databaseObject.Name, schemaCandidate);
                    break;
                // 'SN' rows are recognised but create nothing.
                case "SN":
                    break;
            }
            // A candidate is registered only when one was built and its schema was found; pending
            // rows leave dbObject null.
            if (dbObject != null && schemaCandidate != null)
            {
                schemaCandidate.Candidates.Add(dbObject);
                _objects.Add(databaseObject.Id, dbObject);
            }
        }

        /// <summary>
        /// Holds a table-bound row's fields until its owning table can be looked up; the
        /// constructor order is owner, name, type, id and table owner, and the calls above follow
        /// it.
        /// </summary>
        private struct SysObject
        {
            public int TableOwner { get; }

            public int Id { get; }

            public string SqlType { get; }

            public string Name { get; }

            public int Owner { get; }

            public SysObject(int owner, string name, string sqlType, int id, int tableOwner)
            {
                Owner = owner;
                TableOwner = tableOwner;
                Id = id;
                SqlType = sqlType;
                Name = name;
            }
        }
    }
}
