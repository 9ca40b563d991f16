/*
 * Lists the database permissions stored in a backup as SCPermission objects. EnumObjects runs four
 * queries in turn through one reader kept in m_reader: object-level grants, grants of
 * column-capable types matched to an object-level parent, column-level grants, and permissions on
 * anything other than objects. Rows from the second and third queries get ColumnPermissionID
 * values by comparing each row with the one before it, so both the query order and each query's
 * ORDER BY matter. Dispose closes a reader left open when enumeration stops early.
 */
using System.Collections.Generic;
using System.Data;

namespace ZalriLio.DalbeBex.Engine.ReadFromBackup
{
    internal sealed class SCPermissionsQueryer : SCCTBComponentQueryer
    {
        private readonly BackupViews m_BackupViews;
        private TableDefinition m_Defn = null;
        /// <summary>
        /// Holds the reader of the query being enumerated; it outlives a single pass so the next
        /// query or Dispose can close it.
        /// </summary>
        private DatabaseHelperResultSet m_reader = null;

        internal SCPermissionsQueryer(BackupViews backupViews)
        {
            m_BackupViews = backupViews;
        }

        internal BackupViews GetBackupView()
        {
            return m_BackupViews;
        }

        /// <summary>
        /// Object-level permissions: class 1, minor_id 0, one of the listed type codes, on objects
        /// that have a schema. Type literals are padded to four characters to match the stored
        /// codes. GROUP BY includes grantor_principal_id, so the same grant from two grantors gives
        /// two rows.
        /// </summary>
        private string GetPermissionsQry1()
        {
            BackupView vw0 = m_BackupViews.GetView((int)BackupViewTypesSql2005.DatabasePermissions);
            BackupView vw1 = m_BackupViews.GetView((int)BackupViewTypesSql2005.DatabasePrincipals);
            BackupView vw2 = m_BackupViews.GetView((int)BackupViewTypesSql2005.Objects);
            BackupView vw3 = m_BackupViews.GetView((int)BackupViewTypesSql2005.Schemas);
            return "SELECT \r\n" +
		            "0 AS ColumnPermissionID,\r\n" +
                    "sp.grantee_principal_id as uid,\r\n" +
                    "su.name AS UserName,\r\n" +
                    "sp.major_id AS major_id,\r\n" +
		            "so.name AS ObjectName,\r\n" +
		            "ss.name AS ObjectOwner,        \r\n" +
                    "1 AS class, \r\n" +
		            "sp.type AS type, \r\n" +
		            "sp.state AS state,\r\n" +
                    "so.type AS ObjectType,\r\n" +
                    "sp.minor_id AS minor_id,\r\n" +
                    "null AS columns,\r\n" +
                    "1 AS __ind\r\n" +
                    "FROM " + vw0.ViewName + " AS sp\r\n" +
                    "INNER JOIN " + vw1.ViewName + " su ON su.uid=sp.grantee_principal_id\r\n" +
                    "INNER JOIN " + vw2.ViewName + " so ON so.object_id=sp.major_id\r\n" +
		            "LEFT JOIN " + vw3.ViewName + " ss ON ss.schema_id = so.schema_id\r\n" +
                    "WHERE sp.major_id>0 AND sp.class = 1 AND sp.minor_id = 0 AND (sp.type in ('IN  ','DL  ','EX  ') \r\n" +
                    "OR sp.type in ('CRFN','CRTB','CRDB','CRVW','CRPR','BADB','CRDF','BALO','CRRU'))\r\n" +
                    "AND so.schema_id IS NOT NULL\r\n" +
                    "GROUP BY sp.major_id, sp.grantee_principal_id, sp.grantor_principal_id, sp.type, \r\n" +
                    "sp.state, so.type, su.name, so.schema_id, so.name, ss.name, sp.minor_id";
        }

        /// <summary>
        /// The self-join keeps a permission of the listed types only when an object-level
        /// permission (minor_id 0) exists for the same object, grantee, grantor and type whose
        /// state is not 'R ', and the reported state is that parent's. minor_id is not filtered, so
        /// the parent row itself comes back along with the column rows. The ORDER BY places rows of
        /// one object, grantee, grantor and type next to each other, which the numbering in
        /// EnumObjects relies on.
        /// </summary>
        private string GetPermissionsQry2()
        {
            BackupView vw0 = m_BackupViews.GetView((int)BackupViewTypesSql2005.DatabasePermissions);
            BackupView vw1 = m_BackupViews.GetView((int)BackupViewTypesSql2005.DatabasePrincipals);
            BackupView vw2 = m_BackupViews.GetView((int)BackupViewTypesSql2005.Objects);
            BackupView vw3 = m_BackupViews.GetView((int)BackupViewTypesSql2005.Schemas);
            return "SELECT\r\n" +
                    "0 AS ColumnPermissionID,\r\n" +
                    "sp.grantee_principal_id AS uid,\r\n" +
                    "su.name AS UserName,\r\n" +
                    "sp.major_id AS major_id,\r\n" +
                    "so.name AS ObjectName,\r\n" +
                    "ss.name AS ObjectOwner,\r\n" +
                    "1 AS class, \r\n" +
		            "sp.type AS type, \r\n" +
		            "spParent.state AS state,\r\n" +
                    "so.type AS ObjectType,\r\n" +
		            "sp.minor_id AS minor_id,   \r\n" +
                    "null AS columns,\r\n" +
                    "2 AS __ind\r\n" +
                    "FROM " + vw0.ViewName + " AS sp\r\n" +
                    "INNER JOIN " + vw0.ViewName + " AS spParent \r\n" +
                        "ON spParent.class = 1 AND spParent.major_id=sp.major_id AND spParent.minor_id = 0 AND\r\n" +
                        "spParent.grantee_principal_id = sp.grantee_principal_id AND\r\n" +
                        "spParent.grantor_principal_id = sp.grantor_principal_id AND\r\n" +
                        "spParent.type = sp.type AND\r\n" +
                        "spParent.state <> 'R '\r\n" +
                    "INNER JOIN " + vw1.ViewName + " su ON su.uid=sp.grantee_principal_id\r\n" +
                    "INNER JOIN " + vw2.ViewName + " so ON so.object_id=sp.major_id\r\n" +
		            "LEFT JOIN " + vw3.ViewName + " ss ON ss.schema_id = so.schema_id\r\n" +
                    "WHERE sp.major_id>0 AND sp.class = 1 AND sp.type IN ('RF  ', 'SL  ', 'UP  ','AL  ','CL  ','RC  ','VW  ','TO  ')\r\n" +
                    "AND so.schema_id IS NOT NULL\r\n" +
                    "ORDER BY sp.major_id, sp.grantee_principal_id, sp.grantor_principal_id, sp.type, spParent.state, so.type, su.name, so.schema_id, sp.type, sp.minor_id";
        }

        /// <summary>
        /// Column-level permissions (minor_id not 0) whose state is not 'R', with the column id
        /// copied into columns. Ordering by object, grantee, grantor and type keeps related column
        /// rows together for the numbering in EnumObjects.
        /// </summary>
        private string GetPermissionsQry3()
        {
            BackupView vw0 = m_BackupViews.GetView((int)BackupViewTypesSql2005.DatabasePermissions);
            BackupView vw1 = m_BackupViews.GetView((int)BackupViewTypesSql2005.DatabasePrincipals);
            BackupView vw2 = m_BackupViews.GetView((int)BackupViewTypesSql2005.Objects);
            BackupView vw3 = m_BackupViews.GetView((int)BackupViewTypesSql2005.Schemas);
            return "SELECT \r\n" +
                    "0 AS ColumnPermissionID,\r\n" +
                    "sp.grantee_principal_id AS uid,\r\n" +
                    "su.name AS UserName,\r\n" +
                    "sp.major_id AS major_id,\r\n" +
                    "so.name AS ObjectName,\r\n" +
                    "ss.name AS ObjectOwner,\r\n" +
                    "1 AS class, \r\n" +
		            "sp.type AS type, \r\n" +
		            "sp.state AS state,\r\n" +
                    "so.type AS ObjectType,\r\n" +
                    "sp.minor_id AS minor_id,\r\n" +
                    "sp.minor_id AS columns,\r\n" +
                    "3 AS __ind\r\n" +
                    "FROM " + vw0.ViewName + " AS sp\r\n" +
                    "INNER JOIN " + vw1.ViewName + " su ON su.uid=sp.grantee_principal_id\r\n" +
                    "INNER JOIN " + vw2.ViewName + " so ON so.object_id=sp.major_id\r\n" +
                    "LEFT JOIN " + vw3.ViewName + " ss ON ss.schema_id = so.schema_id\r\n" +
                    "WHERE sp.major_id>0 AND class = 1 AND minor_id <> 0 AND state <> 'R'\r\n" +
                    "AND so.schema_id IS NOT NULL\r\n" +
                    "ORDER BY sp.major_id, sp.grantee_principal_id, sp.grantor_principal_id, sp.type, so.type, sp.state, sp.minor_id\r\n";
        }

        /// <summary>
        /// Permissions whose class is not 1. The object fields are null and class comes from the
        /// row instead of being fixed at 1. There is no object or schema join, so these rows are
        /// not dropped for lacking an object.
        /// </summary>
        private string GetPermissionsQry4()
        {
            BackupView vw0 = m_BackupViews.GetView((int)BackupViewTypesSql2005.DatabasePermissions);
            BackupView vw1 = m_BackupViews.GetView((int)BackupViewTypesSql2005.DatabasePrincipals);
            return "SELECT\r\n" +
                    "0 AS ColumnPermissionID,\r\n" +
                    "sp.grantee_principal_id AS uid,\r\n" +
                    "su.name AS UserName,\r\n" +
                    "sp.major_id AS major_id, \r\n" +
                    "null AS ObjectName,\r\n" +
                    "null AS ObjectOwner,\r\n" +
                    "sp.class AS class, \r\n" +
                    "sp.type AS type, \r\n" +
                    "sp.state AS state,\r\n" +
                    "null AS ObjectType,\r\n" +
                    "sp.minor_id AS minor_id,\r\n" +
                    "null AS columns,\r\n" +
                    "4 AS __ind\r\n" +
                    "FROM " + vw0.ViewName + " AS sp\r\n" +
                    "INNER JOIN " + vw1.ViewName + " su ON su.uid=sp.grantee_principal_id\r\n" +
                    "WHERE major_id>=0 AND sp.class <> 1";
        }

        /// <summary>
        /// Yields nothing when the backup connection is not open.
        /// </summary>
        public override IEnumerable<IBindable> EnumObjects()
        {
            if(m_BackupViews.State != ConnectionState.Open)
            {
                yield break;
            }
            
            /*This query is done in parts because it is easier to compare the results using the column definitions row		*/
            Utils.InitSQL(m_BackupViews);

            // The array order fixes the loop index used below: index 1 is the parent-matched query
            // and index 2 the column query, the only two whose rows get ColumnPermissionID
            // renumbered.
            string[] query = new string[4];
            query[0] = GetPermissionsQry1();
            query[1] = GetPermissionsQry2();
            query[2] = GetPermissionsQry3();
            query[3] = GetPermissionsQry4();
            
            // Each pass creates a fresh command from the backup views. lastColumnPermission is
            // declared inside the loop, so numbering restarts for every query.
            for (int i = 0; i < query.Length; i++)
            {
                IDbCommand cmd = m_BackupViews.GetCommand();
                cmd.CommandText = query[i];
                cmd.CommandTimeout = 60000;
                SCPermission lastColumnPermission = null;
                // Closes the previous query's reader before opening the next, since only one
                // reader is held at a time.
                if (m_reader != null)
                {
                    m_reader.Close();
                }
                m_reader = DatabaseHelperResultSetDataReader.NewInstance(cmd, cmd.ExecuteReader());
                
                TableDefinition.PopulateColumnNames(m_reader);
                while (m_reader.Read())
                {
                    // Every query selects 0 here, so a row is skipped only when this value reads
                    // as -1.
                    int colPermID = DatabaseHelperResultSet.GetInt(m_reader, "ColumnPermissionID", true, -1);
                    if (colPermID == -1)
                        continue;
                    
                    SCPermission SCPerm = new SCPermission(this, m_reader);
                    // Within one query, the first row of index 1 gets 1 and the first row of index
                    // 2 gets -1. Each later row takes the previous row's ID when
                    // SharesCommonFields matches it, and otherwise moves one step on, up for index
                    // 1 and down for index 2. Example for index 1, with rows A and A2 sharing
                    // fields followed by B: IDs 1, 1, 2; for index 2 the same rows get -1, -1, -2.
                    // Rows from the other two queries keep the 0 selected by the query.
                    if(lastColumnPermission != null)
                    {
                        if(i==1 || i==2)
                        {
                            //if this is the entire table update, it will always be the first of the set and therefore the last seen
                            //if the columns do not match, the id must increase or reduce to avoid conflict with the full table update
                            if(SCPerm.SharesCommonFields(lastColumnPermission) == true)
                            {
                                SCPerm.ColumnPermissionID = lastColumnPermission.ColumnPermissionID;       
                            }
                            else
                            {                                
                                SCPerm.ColumnPermissionID = i==2?(lastColumnPermission.ColumnPermissionID-1):(lastColumnPermission.ColumnPermissionID+1);
                            }                            
                        }                                                                      
                    }
                    else if(i==1 || i==2)
                    {
                        SCPerm.ColumnPermissionID = i==2? (-1): 1;
                    }

                    // Each row is compared only with the one right before it, so the IDs depend on
                    // each query's ORDER BY.
                    lastColumnPermission = SCPerm;

                    // The reader stays open across yields; if the caller stops enumerating early,
                    // Dispose closes it.
                    yield return SCPerm;
                }
                lastColumnPermission = null;
            }

            yield break;
        }

        /// <summary>
        /// Closes a reader left open by an enumeration that did not run to the end, then defers to
        /// the base class.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (m_reader != null)
                {
                    m_reader.Close();
                    m_reader = null;
                }
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Built once on first access and cached in m_Defn; columns carries the column id from the
        /// third query and null from the others.
        /// </summary>
        public override TableDefinition TableDefinition
        {
            get
            {
                if (m_Defn == null)
                {
                    m_Defn = new TableDefinition();
                    m_Defn.Add(new TableDefinitionComponents("ColumnPermissionID",	DBTypes.TInt,		0,      "ColumnPermissionID"));
                    m_Defn.Add(new TableDefinitionComponents("uid",					DBTypes.TInt,		0,      "uid"));
                    m_Defn.Add(new TableDefinitionComponents("UserName",			DBTypes.TVarchar,	128,    "UserName"));
                    m_Defn.Add(new TableDefinitionComponents("ObjectName",			DBTypes.TVarchar,	128,    "ObjectName"));
                    m_Defn.Add(new TableDefinitionComponents("ObjectOwner",			DBTypes.TVarchar,	128,    "ObjectOwner"));
                    m_Defn.Add(new TableDefinitionComponents("class",               DBTypes.TInt,		0,      "Class"));
                    m_Defn.Add(new TableDefinitionComponents("permission_name",     DBTypes.TVarchar,   256,    "permission_name"));
                    m_Defn.Add(new TableDefinitionComponents("state",               DBTypes.TVarchar,	128,    "state"));
                    m_Defn.Add(new TableDefinitionComponents("ObjectType",			DBTypes.TVarchar,	128,    "ObjectType"));
                    m_Defn.Add(new TableDefinitionComponents("columns",				DBTypes.TInt,		0,      "columns"));
                }
                return m_Defn;
            }
        }
    }
}
