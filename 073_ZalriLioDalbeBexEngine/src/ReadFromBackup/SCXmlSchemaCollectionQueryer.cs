/*
 * Reads XML schema collection metadata from the views and system tables of a backup by building
 * SQL text and running it through commands obtained from BackupViews. Every query first checks
 * that the connection is open; if it is not, the method returns a neutral value: null, an empty
 * string, false with a cleared list, an empty result set, or an empty collection set. The Read
 * methods hand an open result set to the caller, who must close it. The other query methods read
 * and close their own readers. The range filters treat component ids 0 to 65535 as system
 * components and larger ids as user components, and EnumObjects lists each collection above 65535
 * with the namespaces its components use.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Data;
using ZalriLio.DalbeBex.Engine.Registration.ReadFromSql;

namespace ZalriLio.DalbeBex.Engine.ReadFromBackup
{
    internal sealed class SCXmlSchemaCollectionQueryer : SCCTBComponentQueryer
    {
        /// <summary>
        /// Supplies view and table names, commands, and the connection state that each query
        /// checks.
        /// </summary>
        readonly BackupViews m_BackupViews;

        /// <summary>
        /// The system tables the queries below read, by BackupSystemTableSql2005 number.
        /// </summary>
        private static class Tables
        {
            internal const int ObjectMap = (int)BackupSystemTableSql2005.SysSingleObjRefs;
            internal const int Names = (int)BackupSystemTableSql2005.SysQNames;
        }

        /// <summary>
        /// The views the queries below read, by BackupViewTypesSql2005 number.
        /// </summary>
        private static class Views
        {
            internal const int Namespaces = (int)BackupViewTypesSql2005.XmlSchemaNamespaces;
            internal const int Principals = (int)BackupViewTypesSql2005.DatabasePrincipals;
            internal const int SchemaDefns = (int)BackupViewTypesSql2005.Schemas;
            internal const int XmlComponents = (int)BackupViewTypesSql2005.XmlSchemaComponents;
            internal const int XmlFacets = (int)BackupViewTypesSql2005.XmlSchemaFacets;
            internal const int XmlModelGroups = (int)BackupViewTypesSql2005.XmlSchemaModelGroups;
            internal const int XmlSchemaCollections = (int)BackupViewTypesSql2005.XmlSchemaCollections;
            internal const int XmlSchemaComponentPlacements = (int)BackupViewTypesSql2005.XmlSchemaComponentPlacements;
        }

        internal SCXmlSchemaCollectionQueryer(BackupViews backupViews)
        {
            m_BackupViews = backupViews;
        }

        /// <summary>
        /// Keeps the object map rows of class 83 whose dependent id is componentId and joins them
        /// to the name table, ordered by ascending independent id. The names are joined with single
        /// spaces, and an empty name becomes ##local, so a row named urn:a followed by an empty
        /// name gives "urn:a ##local". When no rows come back, the method returns null.
        /// </summary>
        internal string GetDependentNamespace(int componentId)
        {
            if (m_BackupViews.State != System.Data.ConnectionState.Open)
                return null;
            // The indexes cover the columns the query below filters and joins on, and they are
            // created before it runs.
            m_BackupViews.CreateIndexOnTable(Tables.ObjectMap, new string[]{"depid", "class"});
            m_BackupViews.CreateIndexOnTable(Tables.Names, new string[] { "nid" });
            string objMap = m_BackupViews.GetTableName(Tables.ObjectMap).Name;
            string names = m_BackupViews.GetTableName(Tables.Names).Name;

            IDbCommand command = m_BackupViews.GetCommand();
            command.CommandText = "SELECT \r\n" +
                                    "  q.name AS name \r\n" +
                                    $"FROM  {objMap} mor \r\n" +
                                    $"LEFT JOIN {names} AS q on q.nid = mor.indepid \r\n" +
                                    $"WHERE mor.class = 83 AND mor.depid = {componentId} ORDER BY mor.indepid ASC";
            command.CommandTimeout = s_SqlCommandTimeout;
            DatabaseHelperResultSet reader = DatabaseHelperResultSetDataReader.NewInstance(command, command.ExecuteReader());

            StringBuilder ret = new StringBuilder(100);
            bool empty = true;

            while (reader.Read())
            {
                string name = DatabaseHelperResultSet.GetString(reader, "name", false, "");
                if (name == "")
                {
                    name = "##local";
                }
                ret.Append(name);
                ret.Append(" ");
                empty = false;
            }
            reader.Close();

            if (empty)
                return null;
            // Drops the space the loop appended after the last name. This line is reached only
            // after at least one name was appended, so the length is at least 1.
            return ret.ToString(0, ret.Length - 1);
        }

        /// <summary>
        /// Runs up to three lookups in order: the collection row gives schema_id and principal_id,
        /// the schema row gives schemaName, and the principal row gives principalName. A principal
        /// id of -1 skips the third query, and a missing principal row or an empty name yields
        /// null. When the connection is closed, both outputs are null.
        /// </summary>
        internal void GetNamePrincipalForSchema(int collectionId, out string schemaName, out string principalName)
        {
            if (m_BackupViews.State != System.Data.ConnectionState.Open)
            {
                schemaName = principalName = null;
                return;
            }

            BackupView c = m_BackupViews.GetView(Views.XmlSchemaCollections);

            IDbCommand command = m_BackupViews.GetCommand();
            command.CommandText = $"select * from {c.ViewName} where xml_collection_id={collectionId}";
            command.CommandTimeout = s_SqlCommandTimeout;
            DatabaseHelperResultSet reader = DatabaseHelperResultSetDataReader.NewInstance(command, command.ExecuteReader());

            bool gotOne = reader.Read();
            int schemaId = DatabaseHelperResultSet.GetInt(reader, "schema_id", true, -1);
            int principalId = DatabaseHelperResultSet.GetInt(reader, "principal_id", false, -1);
            reader.Close();

            // Each step takes a fresh command, and the previous reader is closed before the next
            // one is opened.
            command = m_BackupViews.GetCommand();
            BackupView h = m_BackupViews.GetView(Views.SchemaDefns);
            command.CommandText = $"select * from {h.ViewName} where schema_id={schemaId}";

            reader = DatabaseHelperResultSetDataReader.NewInstance(command, command.ExecuteReader());
            gotOne = reader.Read();
            schemaName = DatabaseHelperResultSet.GetString(reader, "name", true, null);
            reader.Close();

            if (principalId == -1)
            {
                principalName = null;
                return;
            }

            command = m_BackupViews.GetCommand();
            BackupView i = m_BackupViews.GetView(Views.Principals);
            command.CommandText = $"select * from {i.ViewName} where principal_id={principalId}";
            reader = DatabaseHelperResultSetDataReader.NewInstance(command, command.ExecuteReader());

            if (reader.Read())
            {
                string name = DatabaseHelperResultSet.GetString(reader, "name", false, null);
                if (name != "")
                {
                    principalName = name;
                }
                else
                {
                    principalName = null;
                }
            }
            else
            {
                principalName = null;
            }
            reader.Close();
        }

        /// <summary>
        /// If several rows match, the last non-empty name read wins. No row, or only empty names,
        /// leaves the empty string.
        /// </summary>
        internal string GetNamespace(int schemaId, int namespace_id)
        {
            if (m_BackupViews.State != System.Data.ConnectionState.Open)
            {
                return "";
            }
            BackupView b = m_BackupViews.GetView(Views.Namespaces);
            IDbCommand command = m_BackupViews.GetCommand();
            // Schema -1 is queried as collection 1.
            if (schemaId == -1)
            {
                //for vanilla xml namespaces
                command.CommandText = $"SELECT * FROM {b.ViewName}" +
                                        $" WHERE xml_collection_id={1}" +
                                        $" AND xml_namespace_id = {namespace_id}";
            } else {
                command.CommandText = $"SELECT * FROM {b.ViewName}" +
                                        $" WHERE xml_collection_id={schemaId}" +
                                        $" AND xml_namespace_id = {namespace_id}";
            }
            command.CommandTimeout = s_SqlCommandTimeout;
            DatabaseHelperResultSet reader = DatabaseHelperResultSetDataReader.NewInstance(command, command.ExecuteReader());


            string ret = "";
            while (reader.Read())
            {
                string name;
                name = DatabaseHelperResultSet.GetString(reader, "name", true, null);
                if (!string.IsNullOrEmpty(name))
                {
                    ret = name;
                }
            }
            reader.Close();
            return ret;
        }

        /// <summary>
        /// Returns the facet rows for the listed components, sorted by component id; the caller
        /// owns the result set and must close it. The list must hold at least one id, as GetInList
        /// requires.
        /// </summary>
        internal DatabaseHelperResultSet ReadFacets(IList<int> lstComponentIds)
        {
            if (m_BackupViews.State != System.Data.ConnectionState.Open)
            {
                return DatabaseHelperResultSetEmpty.NewInstance();
            }
            BackupView b = m_BackupViews.GetView(Views.XmlFacets);
            IDbCommand command = m_BackupViews.GetCommand();
            command.CommandText = $"select * from {b.ViewName}" +
                                $" where xml_component_id IN {GetInList(lstComponentIds)}" +
                                " order by xml_component_id";
            command.CommandTimeout = s_SqlCommandTimeout;
            return DatabaseHelperResultSetDataReader.NewInstance(command, command.ExecuteReader());
        }

        /// <summary>
        /// Returns the same rows as ReadFacets, but for every component id from 0 to 65535
        /// inclusive rather than for a given list.
        /// </summary>
        internal DatabaseHelperResultSet ReadSystemFacets()
        {
            if (m_BackupViews.State != System.Data.ConnectionState.Open)
            {
                return DatabaseHelperResultSetEmpty.NewInstance();
            }
            BackupView b = m_BackupViews.GetView(Views.XmlFacets);
            IDbCommand command = m_BackupViews.GetCommand();
            command.CommandText = $"select * from {b.ViewName}" +
                                " where xml_component_id >= 0" +
                                " and xml_component_id <= 65535" +
                                " order by xml_component_id";
            command.CommandTimeout = s_SqlCommandTimeout;
            return DatabaseHelperResultSetDataReader.NewInstance(command, command.ExecuteReader());
        }

        /// <summary>
        /// Returns the model group rows for the listed components, sorted by id; the caller closes
        /// the result set, and the list must not be empty.
        /// </summary>
        internal DatabaseHelperResultSet ReadModelGroups(IList<int> lstComponentIds)
        {
            if (m_BackupViews.State != System.Data.ConnectionState.Open)
            {
                return DatabaseHelperResultSetEmpty.NewInstance();
            }
            BackupView o = m_BackupViews.GetView(Views.XmlModelGroups);
            IDbCommand command = m_BackupViews.GetCommand();
            command.CommandText = $"select * from {o.ViewName}" +
                                $" where xml_component_id IN {GetInList(lstComponentIds)}" +
                                " order by xml_component_id";
            command.CommandTimeout = s_SqlCommandTimeout;
            return DatabaseHelperResultSetDataReader.NewInstance(command, command.ExecuteReader());
        }

        /// <summary>
        /// Returns the model group rows for every component id from 0 to 65535, sorted by id; the
        /// caller closes the result set.
        /// </summary>
        internal DatabaseHelperResultSet ReadSystemModelGroups()
        {
            if (m_BackupViews.State != System.Data.ConnectionState.Open)
            {
                return DatabaseHelperResultSetEmpty.NewInstance();
            }
            BackupView o = m_BackupViews.GetView(Views.XmlModelGroups);
            IDbCommand command = m_BackupViews.GetCommand();
            command.CommandText = $"select * from {o.ViewName}" +
                                " where xml_component_id >= 0" +
                                " and xml_component_id <= 65535" +
                                " order by xml_component_id";
            command.CommandTimeout = s_SqlCommandTimeout;
            return DatabaseHelperResultSetDataReader.NewInstance(command, command.ExecuteReader());
        }

        /// <summary>
        /// Returns the placement rows of components 0 to 65535, sorted by component id; the caller
        /// closes the result set.
        /// </summary>
        internal DatabaseHelperResultSet ReadSystemSchemaPlacements()
        {
            if (m_BackupViews.State != System.Data.ConnectionState.Open)
            {
                return DatabaseHelperResultSetEmpty.NewInstance();
            }

            BackupView b = m_BackupViews.GetView(Views.XmlSchemaComponentPlacements); 

            IDbCommand command = m_BackupViews.GetCommand();
            command.CommandText = $"select * from {b.ViewName}" +
                                " where xml_component_id >= 0" +
                                " and xml_component_id <= 65535" +
                                " order by xml_component_id";
            command.CommandTimeout = s_SqlCommandTimeout;
            return DatabaseHelperResultSetDataReader.NewInstance(command, command.ExecuteReader());
        }

        /// <summary>
        /// Returns the placement rows whose placing component is in the list, sorted by that id.
        /// The result can contain several rows per component, and the caller closes the result set.
        /// </summary>
        internal DatabaseHelperResultSet ReadSchemaPlacements(IList<int> lstComponentIds)
        {
            if (m_BackupViews.State != System.Data.ConnectionState.Open)
            {
                return DatabaseHelperResultSetEmpty.NewInstance();
            }

            BackupView b = m_BackupViews.GetView(Views.XmlSchemaComponentPlacements);

            IDbCommand command = m_BackupViews.GetCommand();
            command.CommandText = $"select * from {b.ViewName}" +
                                $" WHERE xml_component_id IN {GetInList(lstComponentIds)}" +
                                " order by xml_component_id";
            command.CommandTimeout = s_SqlCommandTimeout;
            return DatabaseHelperResultSetDataReader.NewInstance(command, command.ExecuteReader());
        }

        /// <summary>
        /// Returns the components from 0 to 65535 in the listed symbol spaces, sorted by id; the
        /// caller closes the result set.
        /// </summary>
        internal DatabaseHelperResultSet ReadSystemComponents()
        {
            if (m_BackupViews.State != System.Data.ConnectionState.Open)
            {
                return DatabaseHelperResultSetEmpty.NewInstance();
            }

            BackupView b = m_BackupViews.GetView(Views.XmlComponents);

            IDbCommand command = m_BackupViews.GetCommand();
            command.CommandText = $"select * from {b.ViewName}" +
                                " where xml_component_id >= 0" +
                                " and xml_component_id <= 65535";
            command.CommandText += " and symbol_space in " +
                                "('E','M','T','N','A','G') " +
                                "order by xml_component_id";
            command.CommandTimeout = s_SqlCommandTimeout;
            return DatabaseHelperResultSetDataReader.NewInstance(command, command.ExecuteReader());
        }
              
        /// <summary>
        /// Appends each id followed by a comma, then turns the final character into a closing
        /// parenthesis, so ids 3 and 70001 give "(3,70001)". That last character must be a comma,
        /// so callers pass at least one id; GetComponentIdSetForCollection checks its count before
        /// using this.
        /// </summary>
        private static string GetInList(ICollection<int> ints) 
        {
            StringBuilder sb = new StringBuilder(100);

            sb.Append("(");

            foreach (int i in ints) {
                sb.Append(i);
                sb.Append(",");
            }

            sb.Replace(",", ")", sb.Length - 1, 1);

            return sb.ToString();
        }

        /// <summary>
        /// Selects the components that the given components place whose ids are below 65536, that
        /// is, the system components they refer to. schemaId and namespaceId each narrow the result
        /// unless they are -1. This symbol space filter leaves out T, which ReadComponents and
        /// ReadSystemComponents include.
        /// </summary>
        internal DatabaseHelperResultSet ReadSystemComponentsReferenced(int schemaId, int namespaceId, IList<int> componentIds)
        {
            if (m_BackupViews.State != System.Data.ConnectionState.Open)
            {
                return DatabaseHelperResultSetEmpty.NewInstance();
            }
            BackupView b = m_BackupViews.GetView(Views.XmlComponents);
            BackupView o = m_BackupViews.GetView(Views.XmlSchemaComponentPlacements);
            IDbCommand command = m_BackupViews.GetCommand();
            command.CommandText = 
                $"SELECT * FROM {b.ViewName} " +
                "WHERE xml_component_id IN " +
                $"(SELECT placed_xml_component_id AS id FROM {o.ViewName}" +
                " WHERE xml_component_id IN " +
                GetInList(componentIds) +
                " AND placed_xml_component_id < 65536)";
            
            // These conditions are appended after the subquery's closing parenthesis, so they
            // filter the outer component rows and not the placements.
            if (schemaId != -1)
            {
                command.CommandText += $" AND xml_collection_id = {schemaId}";
            }

            if (namespaceId != -1)
            {
                command.CommandText += $" AND xml_namespace_id = {namespaceId}";
            }

            command.CommandText += " AND symbol_space in " +
                "('E','M','N','A','G')";

            command.CommandTimeout = s_SqlCommandTimeout;
            return DatabaseHelperResultSetDataReader.NewInstance(command, command.ExecuteReader());
        }

        /// <summary>
        /// Returns the listed components in the listed symbol spaces, with no ordering; the caller
        /// closes the result set, and the list must not be empty.
        /// </summary>
        internal DatabaseHelperResultSet ReadComponents(IList<int> lstComponentIds)
        {
            if (m_BackupViews.State != System.Data.ConnectionState.Open)
            {
                return DatabaseHelperResultSetEmpty.NewInstance();
            }

            BackupView b = m_BackupViews.GetView(Views.XmlComponents);

            IDbCommand command = m_BackupViews.GetCommand();
            command.CommandText = $"SELECT * FROM {b.ViewName}" +
                                $" WHERE xml_component_id IN {GetInList(lstComponentIds)}";
            command.CommandText += " AND symbol_space in " +
                                "('E','M','T','N','A','G')";
            command.CommandTimeout = s_SqlCommandTimeout;
            return DatabaseHelperResultSetDataReader.NewInstance(command, command.ExecuteReader());
        }

        /// <summary>
        /// Fills lstComponentIds in place. The list is cleared first, so a closed connection leaves
        /// it empty and returns false. The method adds every component of the given collection and
        /// namespace, then the user components with ids above 65535 that those components place,
        /// skipping duplicates. Only one level of placement is followed, and any open connection
        /// returns true, even when no ids are found.
        /// </summary>
        internal bool GetComponentIdSetForCollection(int schemaId, int namespaceId, IList<int> lstComponentIds)
        {
            lstComponentIds.Clear();
            if (m_BackupViews.State != System.Data.ConnectionState.Open)
                return false;

            BackupView f = m_BackupViews.GetView(Views.XmlComponents);
            IDbCommand command = m_BackupViews.GetCommand();
            command.CommandText = "SELECT xml_component_id as xml_component_id\r\n" +
                $"                FROM {f.ViewName} WHERE xml_collection_id = {schemaId} AND xml_namespace_id={namespaceId}";
            command.CommandTimeout = s_SqlCommandTimeout;
            DatabaseHelperResultSet reader = DatabaseHelperResultSetDataReader.NewInstance(command, command.ExecuteReader());

            while(reader.Read()) {
                int compid = DatabaseHelperResultSet.GetInt(reader, "xml_component_id", true, -1);
                if (compid != -1) {
                    lstComponentIds.Add(compid);
                }
            }
            reader.Close();

            if (lstComponentIds.Count > 0)
            {
                BackupView g = m_BackupViews.GetView(Views.XmlSchemaComponentPlacements);
                command = m_BackupViews.GetCommand();
                command.CommandText = "SELECT placed_xml_component_id as xml_component_id\r\n" +
                    $"                FROM {g.ViewName} where xml_component_id IN {GetInList(lstComponentIds)}";
                command.CommandTimeout = s_SqlCommandTimeout;
                reader = DatabaseHelperResultSetDataReader.NewInstance(command, command.ExecuteReader());

                while(reader.Read()) {
                    int compid = DatabaseHelperResultSet.GetInt(reader, "xml_component_id", true, -1);
                    // Contains scans the list, so each placement row costs time in proportion to
                    // the ids already gathered; system ids of 65535 and below are left out.
                    if (compid != -1 && !lstComponentIds.Contains(compid) && compid > 65535)
                    {
                        lstComponentIds.Add(compid);
                    }
                }
                reader.Close();
            }

            return true;
        }

        /// <summary>
        /// Lists the user collections with ids above 65535. For each row with a valid id and a
        /// non-empty name, a second query on the component view finds the distinct namespace ids,
        /// and each one is added through Append. A collection with no components is still kept
        /// through AppendEmpty. The inner reader is opened and closed while the outer one is open,
        /// and Coalesce runs once, after all rows are read.
        /// </summary>
        public override IEnumerable<IBindable> EnumObjects()
        {
            SCXmlSchemaCollectionSet result = new SCXmlSchemaCollectionSet(this);
            
            if (m_BackupViews.State != System.Data.ConnectionState.Open)
                return result;

            BackupView p = m_BackupViews.GetView(Views.XmlSchemaCollections);
            BackupView f = m_BackupViews.GetView(Views.XmlComponents);

            IDbCommand command = m_BackupViews.GetCommand();
            command.CommandText = $"SELECT * FROM {p.ViewName} WHERE xml_collection_id > 65535";
            command.CommandTimeout = s_SqlCommandTimeout;
            DatabaseHelperResultSet reader = DatabaseHelperResultSetDataReader.NewInstance(command, command.ExecuteReader());
            TableDefinition.PopulateColumnNames(reader);
            
            while(reader.Read()) {
                int id = DatabaseHelperResultSet.GetInt(reader, "xml_collection_id", true, -1);
                string name = DatabaseHelperResultSet.GetString(reader, "name", true, null);
                
                if (id != -1 && name != "")
                {
                    command = m_BackupViews.GetCommand();
                    command.CommandText = $"SELECT DISTINCT xml_namespace_id from {f.ViewName} WHERE xml_collection_id = {id}";
                    command.CommandTimeout = s_SqlCommandTimeout;
                    DatabaseHelperResultSet rsub = DatabaseHelperResultSetDataReader.NewInstance(command, command.ExecuteReader());
                    bool gotOne = false;
                    while(rsub.Read()) {
                        int namespace_id = DatabaseHelperResultSet.GetInt(rsub, "xml_namespace_id", true, -1);
                        if (namespace_id != -1) {                        
                            result.Append(id,namespace_id, name);
                            gotOne = true;
                        }
                    }
                    rsub.Close();
                    if (!gotOne)
                    {
                        result.AppendEmpty(id, name);
                    }
                }
            }
            reader.Close();

            result.Coalesce();
            return result;
        }

        TableDefinition m_defn;
        /// <summary>
        /// Built on first access and then reused. Each entry pairs a column name, type and length
        /// with a second name, for example object_id as an int of length 0 with SchemaId.
        /// </summary>
        public override TableDefinition TableDefinition
        {
            get
            {
                if (m_defn == null)
                {
                    m_defn = new TableDefinition{
                        new TableDefinitionComponents("object_id",      DBTypes.TInt,       0,      "SchemaId"),
                        new TableDefinitionComponents("schemaname", DBTypes.TVarchar, 128, "SchemaName"),
                        new TableDefinitionComponents("name", DBTypes.TVarchar, 128, "Name"),
                        new TableDefinitionComponents("document",      DBTypes.TVarchar,	4000, "Document"),
                        new TableDefinitionComponents("owner",      DBTypes.TVarchar,	128, "Owner")
                    };
                }
                return m_defn;
            }
        }
    }
}
