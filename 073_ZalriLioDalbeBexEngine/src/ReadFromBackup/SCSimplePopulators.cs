/*
 * Builds the catalog queries and column layouts for one object kind at a time (queues, remote
 * service bindings, roles, routes, rules, schemas, service contracts, services, statistics) and
 * runs them against views read from a backup. Each populator builds its SQL from view names that
 * BackupViews resolves, and lazily builds a matching TableDefinition. SCSimplePopulationsQueryer
 * takes any populator, runs its SQL on a command from the same BackupViews, and yields one
 * SCObject per row across every result set. SCSingleObjectQueryer is a base for queryers that
 * expose exactly one already-built component through the same enumeration interfaces.
 */
using System;
using System.Collections.Generic;
using System.Data;

namespace ZalriLio.DalbeBex.Engine.ReadFromBackup
{
    /// <summary>
    /// Lists message queues with their schema, owner, execute-as principal, activation settings and
    /// the name of the data space that holds the queue's storage.
    /// </summary>
    internal sealed class SCQueuePopulator : ISCSimplePopulator
    {
        /// <summary>
        /// Resolves system view names when the SQL is built, so the query always names the views
        /// this instance was given.
        /// </summary>
        private readonly BackupViews m_BackupViews;
        /// <summary>
        /// Cached column layout, built on the first read of TableDefinition and returned as the
        /// same instance afterwards.
        /// </summary>
        private TableDefinition m_Defn;

        internal SCQueuePopulator(BackupViews backupViews)
        {
            this.m_BackupViews = backupViews;
        }

        #region ISCSimplePopulator Members

        /// <summary>
        /// The query text is rebuilt on every read by joining the queue view to schema, principal,
        /// internal-table, index and data-space views.
        /// </summary>
        string ISCSimplePopulator.Sql
        {
            get
            {
                // Six views are looked up by SysView key; only their ViewName is used, spliced
                // into the FROM and JOIN clauses.
                BackupView mqobject = this.m_BackupViews.GetView(SysView.SysMsgQueue);
                BackupView msysobs = this.m_BackupViews.GetView(SysView.SysSchemas);
                BackupView msyspals = this.m_BackupViews.GetView(SysView.SysPrincipals);
                BackupView sysmqb = this.m_BackupViews.GetView(SysView.SysMsgQueueBase);
                BackupView sysmi = this.m_BackupViews.GetView(SysView.SysMsgIndex);
                BackupView sysds = this.m_BackupViews.GetView(SysView.SysDataSpaces);
                // The principals view is joined twice, as p for the owner and as p2 for the
                // execute-as principal, and a principal id of -2 makes execute_as_owner 1. The
                // three INNER JOINs drop any queue with no internal-table row, no index row with
                // index_id 0 or 1, or no data-space row. The LEFT JOINs keep the queue and leave
                // the schema or principal names null.
                string sql = "SELECT \r\n                        q.name AS name, \r\n                        q.object_id AS object_id,\r\n                        qs.name AS schemaname,\r\n                        p.name AS owner, \r\n                        q.max_readers AS max_readers, \r\n                        q.activation_procedure AS activation_procedure, \r\n                        p2.name AS execute_as, \r\n                        (CASE WHEN q.execute_as_principal_id = -2 THEN 1 ELSE 0 END) AS execute_as_owner,\r\n                        q.is_activation_enabled AS is_activation_enabled, \r\n                        q.is_receive_enabled AS is_receive_enabled, \r\n                        q.is_enqueue_enabled AS is_enqueue_enabled, \r\n                        q.is_retention_enabled AS is_retention_enabled,\r\n                        fg.name AS FileGroup\r\n                        FROM " + mqobject.ViewName +
                                  " q\r\n                        LEFT JOIN " + msysobs.ViewName +
                                  " AS qs ON q.schema_id=qs.schema_id\r\n                        LEFT JOIN " + msyspals.ViewName +
                                  " AS p on p.principal_id=q.principal_id\r\n                        LEFT JOIN " + msyspals.ViewName +
                                  " AS p2 on p2.principal_id=q.execute_as_principal_id\r\n                        INNER JOIN " + sysmqb.ViewName +
                                  " AS it ON q.object_id = it.parent_object_id\r\n                        INNER JOIN " + sysmi.ViewName +
                                  " AS ind ON ind.object_id = it.object_id AND ind.index_id < 2\r\n                        INNER JOIN " + sysds.ViewName +
                                  " AS fg ON fg.data_space_id = ind.data_space_id";
                return sql;
            }
        }

        /// <summary>
        /// Declares the thirteen result columns in the same order and with the same names as the
        /// SELECT aliases; names use length 128 and flags are TBool.
        /// </summary>
        TableDefinition ISCSimplePopulator.TableDefinition
        {
            get
            {
                // Built only while m_Defn is null, so the list is created once per populator.
                if (this.m_Defn == null)
                {
                    this.m_Defn = new TableDefinition
                                      {
                                          new TableDefinitionComponents("name", DBTypes.TVarchar, 128, "name"),
                                          new TableDefinitionComponents("object_id", DBTypes.TInt, 0, "object_id"),
                                          new TableDefinitionComponents("schemaname", DBTypes.TVarchar, 128, "schemaname"),
                                          new TableDefinitionComponents("owner", DBTypes.TVarchar, 128, "owner"),
                                          new TableDefinitionComponents("max_readers", DBTypes.TInt, 0, "max_readers"),
                                          new TableDefinitionComponents("activation_procedure", DBTypes.TVarchar, 128,
                                                                        "activation_procedure"),
                                          new TableDefinitionComponents("execute_as", DBTypes.TVarchar, 128, "execute_as"),
                                          new TableDefinitionComponents("execute_as_owner", DBTypes.TBool, 0,
                                                                        "execute_as_owner"),
                                          new TableDefinitionComponents("is_activation_enabled", DBTypes.TBool, 0,
                                                                        "is_activation_enabled"),
                                          new TableDefinitionComponents("is_receive_enabled", DBTypes.TBool, 0,
                                                                        "is_receive_enabled"),
                                          new TableDefinitionComponents("is_enqueue_enabled", DBTypes.TBool, 0,
                                                                        "is_enqueue_enabled"),
                                          new TableDefinitionComponents("is_retention_enabled", DBTypes.TBool, 0,
                                                                        "is_retention_enabled"),
                                          new TableDefinitionComponents("FileGroup", DBTypes.TVarchar, 128, "FileGroup")
                                      };
                }
                return this.m_Defn;
            }
        }

        #endregion
    }

    /// <summary>
    /// Lists remote service bindings with their owner and remote user names.
    /// </summary>
    internal sealed class SCRemoteServiceBindingPopulator : ISCSimplePopulator
    {
        private readonly BackupViews m_BackupViews;
        private TableDefinition m_Defn;

        internal SCRemoteServiceBindingPopulator(BackupViews backupViews)
        {
            this.m_BackupViews = backupViews;
        }

        #region ISCSimplePopulator Members

        /// <summary>
        /// Both principal lookups are LEFT JOINs, so a binding whose owner or remote principal has
        /// no row still appears with a null name.
        /// </summary>
        string ISCSimplePopulator.Sql
        {
            get
            {
                BackupView mbind = this.m_BackupViews.GetView(SysView.SysRemoteServiceBindings);
                BackupView msyspals = this.m_BackupViews.GetView(SysView.SysPrincipals);
                // The principals view is aliased p for principal_id (owner) and p2 for
                // remote_principal_id (remote_user).
                string sql = "SELECT \r\n                            r.name AS name,\r\n                            r.remote_service_name AS remote_service_name,\r\n                            p.name AS owner,\r\n                            p2.name AS remote_user,\r\n                            r.is_anonymous_on AS is_anonymous_on\r\n                        FROM " + mbind.ViewName +
                             " r\r\n                        LEFT JOIN " + msyspals.ViewName +
                             " AS p ON p.principal_id=r.principal_id\r\n                        LEFT JOIN " + msyspals.ViewName +
                             " AS p2 ON p2.principal_id=r.remote_principal_id";
                return sql;
            }
        }

        /// <summary>
        /// Five columns that follow the SELECT aliases one for one; is_anonymous_on is the only
        /// boolean.
        /// </summary>
        TableDefinition ISCSimplePopulator.TableDefinition
        {
            get
            {
                if (this.m_Defn == null)
                {
                    this.m_Defn = new TableDefinition
                                      {
                                          new TableDefinitionComponents("name", DBTypes.TVarchar, 128, "name"),
                                          new TableDefinitionComponents("remote_service_name", DBTypes.TVarchar, 128,
                                                                        "remote_service_name"),
                                          new TableDefinitionComponents("owner", DBTypes.TVarchar, 128, "owner"),
                                          new TableDefinitionComponents("remote_user", DBTypes.TVarchar, 128,
                                                                        "remote_user"),
                                          new TableDefinitionComponents("is_anonymous_on", DBTypes.TBool, 0,
                                                                        "is_anonymous_on")
                                      };
                }
                return m_Defn;
            }
        }

        #endregion
    }

    /// <summary>
    /// Lists database roles and application roles with their default schema and owner.
    /// </summary>
    internal sealed class SCRolePopulator : ISCSimplePopulator
    {
        private readonly BackupViews m_BackupViews;
        private TableDefinition m_Defn;

        internal SCRolePopulator(BackupViews backupViews)
        {
            this.m_BackupViews = backupViews;
        }

        #region ISCSimplePopulator Members

        /// <summary>
        /// Reads principals, keeps types 'R' and 'A', and derives isapprole as the comparison
        /// type='A', so for example a row of type 'R' gives isapprole false.
        /// </summary>
        string ISCSimplePopulator.Sql
        {
            get
            {
                BackupView musers = this.m_BackupViews.GetView(SysView.SysUsers);
                BackupView msyspals = this.m_BackupViews.GetView(SysView.SysPrincipals);
                // The owner comes from the users view, matched on uid = owning_principal_id; a
                // role with no match keeps a null owner because the join is LEFT.
                string sql = "SELECT \r\n                            dp.name AS name,\r\n                            dp.default_schema_name AS defaultSchemaName,\r\n                            (dp.type='A') AS isapprole,\r\n                            su.name AS owner\r\n                        FROM " + msyspals.ViewName +
                             " AS dp\r\n                        LEFT JOIN " + musers.ViewName +
                             " AS su ON su.uid = dp.owning_principal_id\r\n                        WHERE dp.type in ('R','A')";
                return sql;
            }
        }

        /// <summary>
        /// The column named defaultSchemaName must match the alias in the SQL exactly, including
        /// its mixed case.
        /// </summary>
        TableDefinition ISCSimplePopulator.TableDefinition
        {
            get
            {
                if (this.m_Defn == null)
                {
                    this.m_Defn = new TableDefinition
                                      {
                                          new TableDefinitionComponents("name", DBTypes.TVarchar, 128, "name"),
                                          new TableDefinitionComponents("defaultSchemaName", DBTypes.TVarchar, 128,
                                                                        "defaultSchemaName"),
                                          new TableDefinitionComponents("isapprole", DBTypes.TBool, 0, "isapprole"),
                                          new TableDefinitionComponents("owner", DBTypes.TVarchar, 128, "owner"),
                                      };
                }
                return this.m_Defn;
            }
        }

        #endregion
    }

    /// <summary>
    /// Lists service routes with their target service, broker instance, lifetime, addresses and
    /// owner.
    /// </summary>
    internal sealed class SCRoutePopulator : ISCSimplePopulator
    {
        private readonly BackupViews m_BackupViews;
        private TableDefinition m_Defn;

        internal SCRoutePopulator(BackupViews backupViews)
        {
            this.m_BackupViews = backupViews;
        }

        #region ISCSimplePopulator Members

        /// <summary>
        /// route_id is exposed as id, and the owner is found by a LEFT JOIN, so routes without a
        /// matching principal are still returned.
        /// </summary>
        string ISCSimplePopulator.Sql
        {
            get
            {
                BackupView mroute = this.m_BackupViews.GetView(SysView.SysRoutes);
                BackupView msyspals = this.m_BackupViews.GetView(SysView.SysPrincipals);
                string sql = "SELECT \r\n                            r.name AS name,\r\n                            r.route_id AS id,\r\n                            r.remote_service_name AS remote_service_name,\r\n                            r.broker_instance AS broker_instance,\r\n                            r.lifetime AS lifetime,\r\n                            r.address AS address,\r\n                            r.mirror_address AS mirror_address,\r\n                            p.name AS owner\r\n                         FROM " + mroute.ViewName +
                             " r\r\n                         LEFT JOIN " + msyspals.ViewName + " AS p ON p.principal_id=r.principal_id";
                return sql;
            }
        }

        /// <summary>
        /// lifetime is declared as TDate; all other columns except id are varchar of length 128.
        /// </summary>
        TableDefinition ISCSimplePopulator.TableDefinition
        {
            get
            {
                if (this.m_Defn == null)
                {
                    this.m_Defn = new TableDefinition
                                      {
                                          new TableDefinitionComponents("name", DBTypes.TVarchar, 128, "name"),
                                          new TableDefinitionComponents("id", DBTypes.TInt, 0, "id"),
                                          new TableDefinitionComponents("remote_service_name", DBTypes.TVarchar, 128,
                                                                        "remote_service_name"),
                                          new TableDefinitionComponents("broker_instance", DBTypes.TVarchar, 128,
                                                                        "broker_instance"),
                                          new TableDefinitionComponents("lifetime", DBTypes.TDate, 128, "lifetime"),
                                          new TableDefinitionComponents("address", DBTypes.TVarchar, 128, "address"),
                                          new TableDefinitionComponents("mirror_address", DBTypes.TVarchar, 128,
                                                                        "mirror_address"),
                                          new TableDefinitionComponents("owner", DBTypes.TVarchar, 128, "owner"),
                                      };
                }
                return this.m_Defn;
            }
        }

        #endregion
    }

    /// <summary>
    /// Lists rules with their schema name and definition text, sorted by rule name.
    /// </summary>
    internal sealed class SCRulePopulator : ISCSimplePopulator
    {
        private readonly BackupViews m_BackupViews;
        private TableDefinition m_Defn;

        internal SCRulePopulator(BackupViews backupViews)
        {
            this.m_BackupViews = backupViews;
        }

        #region ISCSimplePopulator Members

        /// <summary>
        /// Filters objects to type 'R ' with a trailing space, since the comparison is against the
        /// padded two-character type code.
        /// </summary>
        string ISCSimplePopulator.Sql
        {
            get
            {
                BackupView msysobjs = this.m_BackupViews.GetView(SysView.SysObjects);
                BackupView msysss = this.m_BackupViews.GetView(SysView.SysSchemas);
                BackupView msysasm = this.m_BackupViews.GetView(SysView.SysAssemblyModules);

                // The INNER JOIN to the module view drops any rule that has no definition row,
                // while the schema join is LEFT and only nulls RuleOwner.
                string sql = "SELECT \r\n                        o.object_id AS ID,\r\n                        ss.name AS RuleOwner, \r\n                        o.name AS RuleName, \r\n                        sm.definition AS Text \r\n                        FROM " + msysobjs.ViewName +
                             " o\r\n                        LEFT JOIN " + msysss.ViewName +
                             " AS ss ON o.schema_id=ss.schema_id\r\n                        INNER JOIN " + msysasm.ViewName +
                             " AS sm ON sm.object_id=o.object_id\r\n                        WHERE o.type = 'R '\r\n                        ORDER BY o.name";

                return sql;
            }
        }

        /// <summary>
        /// Text gets length 4000 where the other names get 128, so longer rule bodies fit the
        /// declared column.
        /// </summary>
        TableDefinition ISCSimplePopulator.TableDefinition
        {
            get
            {
                if (this.m_Defn == null)
                {
                    this.m_Defn = new TableDefinition
                                      {
                                          new TableDefinitionComponents("ID", DBTypes.TInt, 0, "ID"),
                                          new TableDefinitionComponents("RuleOwner", DBTypes.TVarchar, 128, "RuleOwner"),
                                          new TableDefinitionComponents("RuleName", DBTypes.TVarchar, 128, "RuleName"),
                                          new TableDefinitionComponents("Text", DBTypes.TVarchar, 4000, "Text"),
                                      };
                }
                return this.m_Defn;
            }
        }

        #endregion
    }

    /// <summary>
    /// Lists schemas with their id, name and owning principal's name.
    /// </summary>
    internal sealed class SCSchemaPopulator : ISCSimplePopulator
    {
        private readonly BackupViews m_BackupViews;
        private TableDefinition m_Defn;

        internal SCSchemaPopulator(BackupViews backupViews)
        {
            this.m_BackupViews = backupViews;
        }

        #region ISCSimplePopulator Members

        /// <summary>
        /// A LEFT JOIN on principal_id keeps schemas whose principal is missing, with Owner null.
        /// </summary>
        string ISCSimplePopulator.Sql
        {
            get
            {
                BackupView msysss = this.m_BackupViews.GetView(SysView.SysSchemas);
                BackupView msyspals = this.m_BackupViews.GetView(SysView.SysPrincipals);
                string sql = "SELECT \r\n                        s.schema_id AS schema_id, \r\n                        s.name AS name, \r\n                        p.name as Owner \r\n                        FROM " + msysss.ViewName +
                             " s\r\n                        LEFT JOIN " + msyspals.ViewName + " p \r\n                        ON p.principal_id=s.principal_id";
                return sql;
            }
        }

        /// <summary>
        /// Two components, owner and Owner, both read from the query's Owner alias, so the same
        /// value appears under both names.
        /// </summary>
        TableDefinition ISCSimplePopulator.TableDefinition
        {
            get
            {
                if (this.m_Defn == null)
                {
                    this.m_Defn = new TableDefinition
                                      {
                                          new TableDefinitionComponents("schema_id", DBTypes.TInt, 0, "schema_id"),
                                          new TableDefinitionComponents("name", DBTypes.TVarchar, 128, "name"),
                                          new TableDefinitionComponents("owner", DBTypes.TVarchar, 128, "Owner"),
                                          new TableDefinitionComponents("Owner", DBTypes.TVarchar, 128, "Owner"),
                                      };
                }
                return this.m_Defn;
            }
        }

        #endregion
    }

    /// <summary>
    /// Lists each service with each contract it uses, one row per pair.
    /// </summary>
    internal sealed class SCServiceContractPopulator : ISCSimplePopulator
    {
        private readonly BackupViews m_BackupViews;
        private TableDefinition m_Defn;

        internal SCServiceContractPopulator(BackupViews backupViews)
        {
            this.m_BackupViews = backupViews;
        }

        #region ISCSimplePopulator Members

        /// <summary>
        /// Starts from the service-contract usage view and resolves both ids to names.
        /// </summary>
        string ISCSimplePopulator.Sql
        {
            get
            {
                BackupView msc = this.m_BackupViews.GetView(SysView.SysServiceContractOrContractMessageUsages);
                BackupView mss = this.m_BackupViews.GetView(SysView.SysServices);
                BackupView mscs = this.m_BackupViews.GetView(SysView.SysServiceContracts);
                // Both JOINs are inner, so a usage row whose service or contract is missing in the
                // other views is left out.
                string sql = "SELECT \r\n                        sn.name AS service, \r\n                        cn.name AS contract\r\n                        FROM " + msc.ViewName + " s \r\n                        JOIN " + mss.ViewName +
                             " AS sn ON sn.service_id=s.service_id\r\n                        JOIN " + mscs.ViewName +
                             " AS cn ON cn.service_contract_id=s.service_contract_id";
                return sql;
            }
        }

        /// <summary>
        /// Both columns are declared with length 512 rather than the 128 used for names elsewhere
        /// in the file.
        /// </summary>
        TableDefinition ISCSimplePopulator.TableDefinition
        {
            get
            {
                if (this.m_Defn == null)
                {
                    this.m_Defn = new TableDefinition
                                      {
                                          new TableDefinitionComponents("service", DBTypes.TVarchar, 512, "service"),
                                          new TableDefinitionComponents("contract", DBTypes.TVarchar, 512, "contract"),
                                      };
                }
                return this.m_Defn;
            }
        }

        #endregion
    }

    /// <summary>
    /// Lists services with their owner and the name and schema of the queue each service uses.
    /// </summary>
    internal sealed class SCServicePopulator : ISCSimplePopulator
    {
        private readonly BackupViews m_BackupViews;
        private TableDefinition m_Defn;

        internal SCServicePopulator(BackupViews backupViews)
        {
            this.m_BackupViews = backupViews;
        }

        #region ISCSimplePopulator Members

        /// <summary>
        /// The queue view and schema view are chained: the service joins its queue on
        /// service_queue_id, then the queue's schema_id finds the queue schema.
        /// </summary>
        string ISCSimplePopulator.Sql
        {
            get
            {
                BackupView mqobject = this.m_BackupViews.GetView(SysView.SysMsgQueue);
                BackupView mss = this.m_BackupViews.GetView(SysView.SysServices);
                BackupView msyspals = this.m_BackupViews.GetView(SysView.SysPrincipals);
                BackupView msysq = this.m_BackupViews.GetView(SysView.SysSchemas);
                // All three joins are LEFT, so a service with no queue row still appears with
                // queuename and queueschema null and owner looked up separately.
                string sql =
                    "SELECT\r\n                            s.service_id AS id, \r\n                            s.name AS name,\r\n                            p.name AS owner,\r\n                            sq.name AS queuename,\r\n                            sqs.name AS queueschema\r\n                        FROM " + mss.ViewName +
                    " s \r\n                        LEFT JOIN " + mqobject.ViewName + " AS sq ON s.service_queue_id=sq.object_id\r\n                        LEFT JOIN " + msyspals.ViewName + " AS p ON p.principal_id=s.principal_id\r\n                        LEFT JOIN " + msysq.ViewName + " AS sqs ON sqs.schema_id=sq.schema_id";
                return sql;
            }
        }

        /// <summary>
        /// name is declared at length 512 while owner, queuename and queueschema use 128.
        /// </summary>
        TableDefinition ISCSimplePopulator.TableDefinition
        {
            get
            {
                if (this.m_Defn == null)
                {
                    this.m_Defn = new TableDefinition
                                      {
                                          new TableDefinitionComponents("id", DBTypes.TInt, 0, "id"),
                                          new TableDefinitionComponents("name", DBTypes.TVarchar, 512, "name"),
                                          new TableDefinitionComponents("owner", DBTypes.TVarchar, 128, "owner"),
                                          new TableDefinitionComponents("queuename", DBTypes.TVarchar, 128, "queuename"),
                                          new TableDefinitionComponents("queueschema", DBTypes.TVarchar, 128, "queueschema")
                                      };
                }
                return this.m_Defn;
            }
        }

        #endregion
    }

    /// <summary>
    /// Runs the SQL of one ISCSimplePopulator and exposes its rows as SCObject instances, with the
    /// populator also supplying the column layout.
    /// </summary>
    internal sealed class SCSimplePopulationsQueryer : SCCTBComponentQueryer
    {
        /// <summary>
        /// The populator that supplies both the query text and the TableDefinition; it is required
        /// and never replaced.
        /// </summary>
        private readonly ISCSimplePopulator m_SimplePop;
        private readonly BackupViews m_BackupViews;
        /// <summary>
        /// The open result set while enumeration is in progress; kept as a field so Dispose can
        /// close it if the caller stops early.
        /// </summary>
        private DatabaseHelperResultSet m_reader;

        /// <summary>
        /// backupViews is used for the connection state and command, simplePop for the SQL and
        /// layout.
        /// </summary>
        internal SCSimplePopulationsQueryer(BackupViews backupViews, ISCSimplePopulator simplePop)
        {
            // Only simplePop is checked; backupViews is stored as given.
            if (simplePop == null)
            {
                throw new ArgumentNullException("simplePop");
            }
            m_SimplePop = simplePop;
            m_BackupViews = backupViews;
        }

        /// <summary>
        /// Lets a populator swap in its own reader: if it implements ISpecialReaderInterface the
        /// call goes to it, otherwise the incoming reader is returned unchanged.
        /// </summary>
        internal override DatabaseHelperResultSet GetSpecialReader(DatabaseHelperResultSet reader)
        {
            var specialReaderPopulator = m_SimplePop as ISpecialReaderInterface;
            if (specialReaderPopulator != null)
            {
                return specialReaderPopulator.GetSpecialReader(reader);
            }
            return reader;
        }


        /// <summary>
        /// Closes and releases a reader left open by an enumeration that was not run to its end,
        /// then passes disposal to the base class.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && m_reader != null)
            {
                m_reader.Close();
                m_reader = null;
            }
            base.Dispose(disposing);
        }

        #region overrides of SCQueryer

        /// <summary>
        /// An iterator, so nothing runs until the first MoveNext; the state check, command creation
        /// and query execution all happen then.
        /// </summary>
        public override IEnumerable<IBindable> EnumObjects()
        {
            // When the backup connection is not open the sequence is simply empty instead of
            // throwing.
            if (m_BackupViews.State != ConnectionState.Open)
            {
                yield break;
            }
            // The command comes from BackupViews, so it runs on the same connection the view names
            // were resolved for.
            IDbCommand cmd = m_BackupViews.GetCommand();
            cmd.CommandText = m_SimplePop.Sql;
            // CommandTimeout is in seconds for IDbCommand, so this allows 60000 seconds.
            cmd.CommandTimeout = 60000;
            // Wraps the executed data reader so the rest of the method and SCObject work through
            // DatabaseHelperResultSet.
            m_reader = DatabaseHelperResultSetDataReader.NewInstance(cmd, cmd.ExecuteReader());
            do
            {
                // Column names are refreshed from the reader at the start of each result set,
                // before its rows are read, so every set is mapped by its own columns.
                TableDefinition.PopulateColumnNames(m_reader);
                while (m_reader.Read())
                {
                    // Each SCObject is built while the reader sits on its row; the loop moves on
                    // only when the caller asks for the next item.
                    yield return new SCObject(m_reader);
                }
            } while (m_reader.NextResult());
            // Reached only when every result set has been consumed; an early stop leaves the
            // reader to Dispose.
            m_reader.Close();
            m_reader = null;
        }

        /// <summary>
        /// Passes the populator's cached definition through, so the layout always matches the SQL
        /// that was run.
        /// </summary>
        public override TableDefinition TableDefinition
        {
            get { return m_SimplePop.TableDefinition; }
        }

        #endregion
    }

    /// <summary>
    /// Base for queryers that return exactly one component: the instance is its own enumerable and
    /// enumerator, and Count is always 1.
    /// </summary>
    internal abstract class SCSingleObjectQueryer : SCCTBComponentQueryer, IEnumerator<IBindable>, ISCEnumerable, IEnumerable<IBindable>
    {
        private readonly SCCTBBindableComponent m_Obj;
        /// <summary>
        /// -1 means before the first item; MoveNext raises it to 0 for the single item and to 1 or
        /// more after the end.
        /// </summary>
        private int m_Position = -1;

        protected SCSingleObjectQueryer(SCCTBBindableComponent obj)
        {
            m_Obj = obj;
        }

        #region Implementation of IEnumerator

        /// <summary>
        /// Returns true only on the first call after construction or Reset: from -1 the increment
        /// gives 0, which is below 1; the next call gives 1 and returns false.
        /// </summary>
        public bool MoveNext()
        {
            return ++m_Position < 1;
        }

        /// <summary>
        /// Puts the position back to -1 so the single item can be enumerated again.
        /// </summary>
        public void Reset()
        {
            m_Position = -1;
        }

        /// <summary>
        /// Reads through the indexer and turns its IndexOutOfRangeException into
        /// InvalidOperationException, the exception enumerators use for reading past the end.
        /// </summary>
        public IBindable Current
        {
            get
            {
                try
                {
                    return this[m_Position];
                }
                catch (IndexOutOfRangeException)
                {
                    throw new InvalidOperationException();
                }
            }
        }

        /// <summary>
        /// Non-generic form of Current with the same index lookup and exception translation.
        /// </summary>
        object System.Collections.IEnumerator.Current
        {
            get
            {
                try
                {
                    return this[m_Position];
                }
                catch (IndexOutOfRangeException)
                {
                    throw new InvalidOperationException();
                }
            }
        }

        #endregion

        #region overrides of SCQueryer

        /// <summary>
        /// Returns this object itself, so EnumObjects, GetEnumerator and the enumerator all share
        /// one position; a second pass yields nothing until Reset is called.
        /// </summary>
        public override IEnumerable<IBindable> EnumObjects()
        {
            return this;
        }

        #endregion

        #region Implementation of IEnumerable

        /// <summary>
        /// No new enumerator is created; callers get this instance and its current m_Position.
        /// </summary>
        public IEnumerator<IBindable> GetEnumerator()
        {
            return this;
        }

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            return this;
        }

        #endregion

        #region Implementation of ISCEnumerable

        /// <summary>
        /// Fixed at 1 because the queryer holds a single component.
        /// </summary>
        public int Count
        {
            get { return 1; }
        }

        /// <summary>
        /// Returns the stored component for any index that is not above 0; index 1 or higher throws
        /// IndexOutOfRangeException.
        /// </summary>
        public IBindable this[int i]
        {
            get
            {
                if (i > 0)
                {
                    throw new IndexOutOfRangeException();
                }
                return m_Obj;
            }
        }

        #endregion
    }

    /// <summary>
    /// Lists user-created statistics on tables, views and table-valued functions, one row per
    /// statistic column, in the same row shape used for indexes.
    /// </summary>
    internal sealed class SCStatisticsPopulator : ISCSimplePopulator
    {
        private readonly BackupViews m_BackupViews;
        private TableDefinition m_Defn;

        internal SCStatisticsPopulator(BackupViews backupViews)
        {
            this.m_BackupViews = backupViews;
        }

        #region ISCSimplePopulator Members

        /// <summary>
        /// Builds a SELECT whose column list depends on the backup's major version, then appends
        /// fixed joins and filters.
        /// </summary>
        string ISCSimplePopulator.Sql
        {
            get
            {
                BackupView msysstats = this.m_BackupViews.GetView(SysView.SysStats);
                BackupView msysobjs = this.m_BackupViews.GetView(SysView.SysObjects);
                BackupView msysss = this.m_BackupViews.GetView(SysView.SysSchemas);
                BackupView msysscs = this.m_BackupViews.GetView(SysView.SysStatsColumns);
                BackupView msyscols = this.m_BackupViews.GetView(SysView.SysColumns);
                BackupView msysfullidx = this.m_BackupViews.GetView(SysView.SysFullTextIndexes);

                // Index-only properties are filled with constants (0 for flags and fill factor, 1
                // for Statistics and data_space_id, 'PRIMARY' for file group and data-space type,
                // null for the using-index and XML columns) so statistics rows fit the index
                // layout. __Unique and __Primary are the aliases the TableDefinition components
                // Unique and Primary read from.
                string sql = "SELECT \r\n                            0 AS Clustered,\r\n                            0 AS Xml,\r\n                            0 AS __Unique,\r\n                            0 AS Included,\r\n                            0 AS UniqueConstraint,\r\n                            0 AS __Primary,\r\n                            0 AS IgnoreDupKey,\r\n                            0 AS IsPadIndex,\r\n                            (o.type='U ') AS IsTable,\r\n                            (o.type='V ') AS IsView,\r\n                            (CASE WHEN fti.fulltext_catalog_id IS NOT NULL THEN 1 ELSE 0 END) AS FullTextKey,\r\n                            'PRIMARY' AS FileGroup,\r\n                            o.name AS ParentName,\r\n                            os.name AS SchemaName,\r\n                            i.name AS IndexName,\r\n                            0 AS FillFactor,\r\n                            c.name AS ColumnName,\r\n                            0 AS Descending,\r\n                            1 AS Statistics,\r\n                            (CASE WHEN i.no_recompute = 1 THEN 1 ELSE 0 END) AS NoRecompute,\r\n                            1 as data_space_id,\r\n                            'PRIMARY' AS dataspacetype,\r\n                            i.stats_id AS indexid,\r\n                            null AS UsingIndex,\r\n                            null AS UsingIndexName,\r\n                            null AS SecondaryXmlType ";

                // filter_definition is added only for major version 10 or higher, and the
                // TableDefinition getter uses the same threshold so the layout matches the SELECT.
                if ((int)m_BackupViews.MajorVersion >= 10)
                {
                    sql += ", i.filter_definition AS filter_definition ";
                }
                // IsIncremental is added only for major version 12 or higher; for example version
                // 11 gets filter_definition but not IsIncremental.
                if ((int)m_BackupViews.MajorVersion >= 12)
                {
                    sql += ", i.incremental AS IsIncremental ";
                }
                // The stats-column and column joins give one row per column of each statistic, and
                // ordering by object id then statistic name keeps those rows together. FullTextKey
                // is 1 when a full-text index row matches the object with unique_index_id equal to
                // stats_id. The WHERE clause keeps object types 'U ', 'V ' and 'TF' and only
                // statistics with user_created = 1.
                sql += (" \r\n" +
                        "                        FROM " + msysstats.ViewName + " i \r\n" +
                        "                        LEFT JOIN " + msysobjs.ViewName + " AS o ON o.object_id=i.object_id\r\n" +
                        "                        LEFT JOIN " + msysss.ViewName + " AS os ON os.schema_id=o.schema_id\r\n" +
                        "                        LEFT JOIN " + msysfullidx.ViewName + " AS fti ON fti.object_id = i.object_id AND fti.unique_index_id = i.stats_id                        \r\n" +
                        "                        LEFT JOIN " + msysscs.ViewName + "  AS ic ON ic.object_id=i.object_id AND ic.stats_id=i.stats_id\r\n" +
                        "                        LEFT JOIN " + msyscols.ViewName + " AS c on c.object_id=ic.object_id AND c.column_id=ic.column_id\r\n" +
                        "                        WHERE o.type IN ('U ', 'V ', 'TF') AND i.user_created=1 \r\n" +
                        "                        ORDER BY i.object_id, i.name");
                return sql;
            }
        }

        /// <summary>
        /// Column order follows the SELECT list, with the optional version-dependent columns
        /// appended at the end in the same order the SQL adds them.
        /// </summary>
        TableDefinition ISCSimplePopulator.TableDefinition
        {
            get
            {
                if (this.m_Defn == null)
                {
                    // The first argument is the name the column is exposed under and the last
                    // matches the SQL alias, which differ only for Unique and Primary.
                    this.m_Defn = new TableDefinition
                                      {
                                          new TableDefinitionComponents("Clustered", DBTypes.TBool, 0, "Clustered"),
                                          new TableDefinitionComponents("Xml", DBTypes.TBool, 0, "Xml"),
                                          new TableDefinitionComponents("Unique", DBTypes.TBool, 0, "__Unique"),
                                          new TableDefinitionComponents("Included", DBTypes.TBool, 0, "Included"),
                                          new TableDefinitionComponents("UniqueConstraint", DBTypes.TBool, 0,
                                                                        "UniqueConstraint"),
                                          new TableDefinitionComponents("Primary", DBTypes.TBool, 0, "__Primary"),
                                          new TableDefinitionComponents("IgnoreDupKey", DBTypes.TBool, 0,
                                                                        "IgnoreDupKey"),
                                          new TableDefinitionComponents("IsPadIndex", DBTypes.TBool, 0, "IsPadIndex"),
                                          new TableDefinitionComponents("IsTable", DBTypes.TBool, 0, "IsTable"),
                                          new TableDefinitionComponents("IsView", DBTypes.TBool, 0, "IsView"),
                                          new TableDefinitionComponents("FullTextKey", DBTypes.TBool, 0, "FullTextKey"),
                                          new TableDefinitionComponents("FileGroup", DBTypes.TVarchar, 128, "FileGroup"),
                                          new TableDefinitionComponents("ParentName", DBTypes.TVarchar, 128,
                                                                        "ParentName"),
                                          new TableDefinitionComponents("SchemaName", DBTypes.TVarchar, 128,
                                                                        "SchemaName"),
                                          new TableDefinitionComponents("IndexName", DBTypes.TVarchar, 128, "IndexName"),
                                          new TableDefinitionComponents("FillFactor", DBTypes.TInt, 0, "FillFactor"),
                                          new TableDefinitionComponents("ColumnName", DBTypes.TVarchar, 128,
                                                                        "ColumnName"),
                                          new TableDefinitionComponents("Descending", DBTypes.TBool, 0, "Descending"),
                                          new TableDefinitionComponents("Statistics", DBTypes.TBool, 0, "Statistics"),
                                          new TableDefinitionComponents("NoRecompute", DBTypes.TBool, 0, "NoRecompute"),
                                          new TableDefinitionComponents("data_space_id", DBTypes.TInt, 0,
                                                                        "data_space_id"),
                                          new TableDefinitionComponents("dataspacetype", DBTypes.TVarchar, 128,
                                                                        "dataspacetype"),
                                          new TableDefinitionComponents("indexid", DBTypes.TInt, 0, "indexid"),
                                          new TableDefinitionComponents("UsingIndex", DBTypes.TVarchar, 128,
                                                                        "UsingIndex"),
                                          new TableDefinitionComponents("UsingIndexName", DBTypes.TVarchar, 128,
                                                                        "UsingIndexName"),
                                          new TableDefinitionComponents("SecondaryXmlType", DBTypes.TVarchar, 128,
                                                                        "SecondaryXmlType"),
                                      };
                    // The version checks run only when the definition is first built, so the
                    // cached layout reflects MajorVersion at that first access.
                    if ((int)m_BackupViews.MajorVersion >= 10)
                    {
                        m_Defn.Add(new TableDefinitionComponents("filter_definition", DBTypes.TVarchar, 128,
                                                                 "filter_definition"));
                    }
                    if ((int)m_BackupViews.MajorVersion >= 12)
                    {
                        m_Defn.Add(new TableDefinitionComponents("IsIncremental", DBTypes.TBool, 0,
                                                                 "IsIncremental"));
                    }
                }

                // Returns the cached definition including any version-dependent columns added on
                // first build.
                return m_Defn;
            }
        }

        #endregion
    }
}
