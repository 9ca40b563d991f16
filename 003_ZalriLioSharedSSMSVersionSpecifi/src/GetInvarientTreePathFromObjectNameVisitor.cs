/*
 * Builds a slash-separated Object Explorer tree path for a database name or a schema-scoped object
 * name. For constraints and triggers, it first looks up the parent object in sys.objects over a
 * new connection. It then builds the parent's path by recursing through the base Visit and appends
 * the child under a "Triggers/" or "Constraints/" folder. Other objects get the database path, a
 * folder chosen by object type, then schema.object. The database path gains "System Databases/"
 * when the name matches a node returned by the delegate given to the constructor, which is the
 * only instance state.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Text;
using Microsoft.SqlServer.Management.UI.VSIntegration.ObjectExplorer;
using ZalriLio.SharedSSMS.Interface;
using ZalriLio.SharedSSMS.ObjectExplorer;
using ZalriLio.Shared.Utils.SmartAssembly;

namespace ZalriLio.SharedSSMS.VersionSpecific
{
    class GetInvarientTreePathFromObjectNameVisitor : NameVisitor
    {
        /// <summary>
        /// Supplies the system database nodes for a server hierarchy; it is called again on every
        /// database-path build, so its result is not cached here.
        /// </summary>
        private readonly Func<IExplorerHierarchy, IEnumerable<IObjectExplorerDatabaseNode>> m_GetSystemDatabasesFromServerHierarchy;

        internal GetInvarientTreePathFromObjectNameVisitor(Func<IExplorerHierarchy, IEnumerable<IObjectExplorerDatabaseNode>> getSystemDatabasesFromServerHierarchy)
        {
            m_GetSystemDatabasesFromServerHierarchy = getSystemDatabasesFromServerHierarchy;
        }

        /// <summary>
        /// Returns the parent-lookup query for child object kinds that Object Explorer nests under
        /// a parent, or null for every other kind, which callers treat as having no parent.
        /// </summary>
        static string ParentGetterSql(SysObjectType type)
        {
            switch (type)
            {
                case SysObjectType.CheckConstraint:
                case SysObjectType.DefaultConstraint:
                case SysObjectType.ForeignKey:
                case SysObjectType.PrimaryKeyConstraint:
                case SysObjectType.UniqueKey:
                case SysObjectType.SqlScalarTrigger:
                    // Finds the child by name within the parent's schema and returns the parent's
                    // name, schema and sys.objects type code; if several children share the name,
                    // the caller reads only the first row.
                    return "SELECT parentObjects.name objectname , parentSchemas.name schemaname , parentObjects.type objecttype "
                           + "FROM    sys.objects AS childObjects "
                           + "INNER JOIN sys.objects AS parentObjects ON childObjects.parent_object_id = parentObjects.object_ID "
                           + "INNER JOIN sys.schemas AS parentSchemas ON parentObjects.schema_ID = parentSchemas.schema_id "
                           + "WHERE   childObjects.name = @object AND parentSchemas.name = @schema";
                default:
                    return null;
            }
        }

        /// <summary>
        /// Resolves the parent of a constraint or trigger, or returns null when the type has no
        /// parent query or no row matches; a connection is opened only after a query is known to
        /// exist.
        /// </summary>
        [DoNotCaptureVariables]
        ObjectName GetParentObject(ObjectName name, IConnectionProperties connProp)
        {
            string sql = ParentGetterSql(name.Type);
            if (sql == null)
            {
                return null;
            }

            ObjectName info = null;
            using (SqlConnection conn = new SqlConnection(connProp.ConnectionString()))
            {
                conn.Open();

                try
                {
                    using (SqlCommand cmd = conn.CreateCommand())
                    {
                        cmd.CommandText = sql;
                        cmd.Parameters.AddWithValue("@object", name.Object);
                        cmd.Parameters.AddWithValue("@schema", name.Schema);

                        using (SqlDataReader reader = cmd.ExecuteReader())
                        {
                            if (reader.Read())
                            {
                                string objectName = reader.GetString(reader.GetOrdinal("objectname"));
                                string schemaName = reader.GetString(reader.GetOrdinal("schemaname"));
                                string typeName = reader.GetString(reader.GetOrdinal("objecttype"));

                                if (objectName != null && schemaName != null && typeName != null)
                                {
                                    // The parent keeps the child's server and database, and its
                                    // type comes from parsing the sys.objects type code, so the
                                    // recursive path picks its folder from that parsed type.
                                    info = new ObjectName(
                                        name.Server,
                                        name.Database,
                                        schemaName,
                                        objectName,
                                        0,
                                        SysObjectTypeHelper.Parse(typeName)
                                        );
                                }
                            }
                        }
                    }
                }
                finally
                {
                    // Switches the session back to master before disposal; a SqlException from
                    // this is swallowed so it cannot replace the lookup's result or an exception
                    // already in flight.
                    if (conn.State == ConnectionState.Open)
                    {
                        try
                        {
                            using (SqlCommand command = conn.CreateCommand())
                            {
                                command.CommandText = "USE master";
                                command.ExecuteNonQuery();
                            }
                        }
                        catch (SqlException) { }
                    }
                }
            }

            return info;
        }

        /// <summary>
        /// Matches by database name alone, using string equality, against each node the delegate
        /// yields; an empty sequence means no database is treated as a system one.
        /// </summary>
        private bool IsObjectFromSystemDatabase(IName name, IExplorerHierarchy hierarchy)
        {
            foreach (IObjectExplorerDatabaseNode systemDatabase in m_GetSystemDatabasesFromServerHierarchy(hierarchy))
            {
                if (systemDatabase.ConnectionProperties.DatabaseName == name.Database)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Example: server S, database master listed as a system database, gives
        /// "S/Databases/System Databases/master"; a user database Sales gives "S/Databases/Sales".
        /// </summary>
        override protected string VisitDatabaseName(DatabaseName name, IConnectionProperties connProp, IExplorerHierarchy hierarchy)
        {
            StringBuilder sb = new StringBuilder(255);
            sb.Append(name.Server);
            sb.Append("/Databases/");

            bool isSystemdatabase = IsObjectFromSystemDatabase(name, hierarchy);

            if (isSystemdatabase)
            {
                sb.Append("System Databases/");
            }

            sb.Append(name.Database);
            
            return sb.ToString();
        }

        override protected string VisitObjectName(ObjectName name, IConnectionProperties connProp, IExplorerHierarchy hierarchy)
        {
            StringBuilder sb = new StringBuilder(255);

            // Only constraint and trigger types can reach the database here; if the lookup finds
            // no row, those types fall through to the database-level folders below.
            ObjectName parentName = GetParentObject(name, connProp);
            if (parentName != null)
            {
                // Recursion through Visit builds the parent's full path first; for example, if
                // FK_X's parent parses as a table dbo.Orders, the result is
                // "S/Databases/Sales/Tables/dbo.Orders/Constraints/FK_X".
                sb.Append(Visit(parentName, connProp, hierarchy));
                sb.Append("/");
                switch (name.Type)
                {
                    case SysObjectType.SqlScalarTrigger:
                        sb.Append("Triggers/");
                        break;
                    case SysObjectType.CheckConstraint:
                    case SysObjectType.DefaultConstraint:
                    case SysObjectType.ForeignKey:
                    case SysObjectType.PrimaryKeyConstraint:
                    case SysObjectType.UniqueKey:
                        sb.Append("Constraints/");
                        break;
                }
                sb.Append(name.Object);
                return sb.ToString();
            }

            // ObjectName is accepted where DatabaseName is expected, so the object's server and
            // database produce the same prefix a database node would.
            sb.Append(VisitDatabaseName(name, connProp, hierarchy));
            sb.Append("/");

            // Types with no case here get no folder, and schema.object follows the database path
            // directly.
            switch (name.Type)
            {
                case SysObjectType.Table:
                case SysObjectType.SystemTable:
                    sb.Append("Tables/");
                    // System tables, views and procedures sit in a nested system subfolder under
                    // the normal folder, depending on IsSystemObject rather than the type.
                    if (name.IsSystemObject)
                    {
                        sb.Append("System Tables/");
                    }
                    break;
                case SysObjectType.View:
                    sb.Append("Views/");
                    if (name.IsSystemObject)
                    {
                        sb.Append("System Views/");
                    }
                    break;
                case SysObjectType.Synonym:
                    sb.Append("Synonyms/");
                    break;
                case SysObjectType.SqlStoredProcedure:
                case SysObjectType.ExtendedStoredProcedure:
                    sb.Append("Programmability/Stored Procedures/");
                    if (name.IsSystemObject)
                    {
                        sb.Append("System Stored Procedures/");
                    }
                    break;
                case SysObjectType.SqlScalarFunction:
                    sb.Append("Programmability/Functions/Scalar-valued Functions/");
                    break;
                // Inline table-valued functions are filed with the table-valued ones.
                case SysObjectType.SqlInlineTableValuedFunction:
                case SysObjectType.SqlTableValueFunction:
                    sb.Append("Programmability/Functions/Table-valued Functions/");
                    break;
                case SysObjectType.SqlScalarTrigger:
                case SysObjectType.DdlTrigger:
                    sb.Append("Programmability/Database Triggers/");
                    break;
                case SysObjectType.TableType:
                    sb.Append("Programmability/Types/User-Defined Table Types/");
                    break;
                case SysObjectType.Rule:
                    sb.Append("Programmability/Rules/");
                    break;
                case SysObjectType.DefaultConstraint:
                    sb.Append("Programmability/Defaults/");
                    break;
                case SysObjectType.PlanGuide:
                    sb.Append("Programmability/Plan Guides/");
                    break;
            }

            // Example: table dbo.Orders in Sales on S, not a system object, yields
            // "S/Databases/Sales/Tables/dbo.Orders".
            sb.Append(name.Schema);
            sb.Append(".");
            sb.Append(name.Object);

            return sb.ToString();
        }
    }
}
