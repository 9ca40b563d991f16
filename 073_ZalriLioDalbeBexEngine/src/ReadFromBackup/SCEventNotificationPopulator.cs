/*
 * Reads event notifications from backup views into one fixed column layout, whatever each
 * notification is attached to. Three UNION ALL branches split on parent_class: class 1 fills the
 * object name, schema and type from the objects and schemas views, class 5 fills the assembly
 * name, and every other class leaves all four null. Each branch adds the owner name and the event
 * type, so a notification with several event types produces one row per type. The table definition
 * maps each column straight through.
 */
namespace ZalriLio.DalbeBex.Engine.ReadFromBackup
{
    /// <summary>
    /// Sql and TableDefinition are explicit interface members, so they can be reached only through
    /// an ISCSimplePopulator reference.
    /// </summary>
    sealed internal class SCEventNotificationPopulator : ISCSimplePopulator
    {
        /// <summary>
        /// Built on the first TableDefinition read and reused afterwards.
        /// </summary>
        TableDefinition m_Defn;
        readonly BackupViews m_BackupViews;


        internal SCEventNotificationPopulator(BackupViews backupViews)
        {
            this.m_BackupViews = backupViews;
        }

        /// <summary>
        /// The getter resolves six views and concatenates their ViewName values into the SQL; it
        /// repeats these lookups on every read, whereas the definition is cached.
        /// </summary>
        string ISCSimplePopulator.Sql
        {
            get
            {
                // EventNotifications is the row source of all three branches.
                BackupView viewForEventNotifications = m_BackupViews.GetView(BackupView.EventNotifications);
                // Only the parent_class 5 branch joins assemblies, matching parent_id to
                // assembly_id.
                BackupView viewForAssemblies = m_BackupViews.GetView(BackupView.SystemAssemblies);
                // Objects and schemas are used only by the parent_class 1 branch, which matches
                // parent_id to object_id and then follows the object's schema_id.
                BackupView viewForSysObjects = m_BackupViews.GetView(BackupView.SysObjects);
                BackupView viewForSchemas = m_BackupViews.GetView(BackupView.SysSchemas);
                // Principals and EventModificationTypes are joined in every branch, on
                // principal_id and on object_id.
                BackupView viewForSecurityPrincipals = m_BackupViews.GetView(BackupView.SecurityPrincipals);
                // UNION ALL pairs columns by position, so all three branches list the same twelve
                // columns in the same order, with NULL filling the columns a branch cannot supply.
                // Every join is a LEFT JOIN: a notification whose parent, owner or event type is
                // missing still appears, with nulls there. A row with a non-null parent_class
                // meets exactly one branch condition, so no notification is returned twice for the
                // same event type. The final ORDER BY groups rows by notification id and then by
                // event type.
                BackupView viewForEventModificationTypes = m_BackupViews.GetView(BackupView.EventModificationTypes);
                /*
                 *  Note: Table-level DDL event notifications, Database-level DDL event notifications, and 
                 *  assembly-level DDL event notifications are supported.
                 */
                return  "SELECT \r\n" +
                        "                            en.name AS name,\r\n" +
                        "                            en.object_id AS object_id,\r\n" +
                        "                            en.parent_class AS parent_class,\r\n" +
                        "                            NULL AS assemblyname,\r\n" +
                        "                            o.name AS objectname,\r\n" +
                        "                            os.name AS objectschema,\r\n" +
                        "                            o.type AS objecttype,\r\n" +
                        "                            en.service_name AS service_name,\r\n" +
                        "                            en.broker_instance AS broker_instance,\r\n" +
                        "                            p.name AS owner,\r\n" +
                        "                            en.creator_sid AS creator_sid,\r\n" +
                        "                            e.type AS type\r\n" +
                        "                        FROM " + viewForEventNotifications.ViewName + " en\r\n" +
                        "                        LEFT JOIN " + viewForSysObjects.ViewName + " AS o ON o.object_id=en.parent_id\r\n" +
                        "                        LEFT JOIN " + viewForSchemas.ViewName + " AS os ON os.schema_id=o.schema_id\r\n" +
                        "                        LEFT JOIN " + viewForSecurityPrincipals.ViewName + " AS p ON p.principal_id=en.principal_id\r\n" +
                        "                        LEFT JOIN " + viewForEventModificationTypes.ViewName + " AS e ON e.object_id=en.object_id\r\n" +
                        "                        WHERE en.parent_class=1\r\n" +
                        "                        UNION ALL\r\n" +
                        "                        SELECT \r\n" +
                        "                            en.name AS name,\r\n" +
                        "                            en.object_id AS object_id,\r\n" +
                        "                            en.parent_class AS parent_class,\r\n" +
                        "                            a.name AS assemblyname,\r\n" +
                        "                            NULL AS objectname,\r\n" +
                        "                            NULL AS objectschema,\r\n" +
                        "                            NULL AS objecttype,\r\n" +
                        "                            en.service_name AS service_name,\r\n" +
                        "                            en.broker_instance AS broker_instance,\r\n" +
                        "                            p.name AS owner,\r\n" +
                        "                            en.creator_sid AS creator_sid,\r\n" +
                        "                            e.type AS type\r\n" +
                        "                        FROM " + viewForEventNotifications.ViewName + " en\r\n" +
                        "                        LEFT JOIN " + viewForAssemblies.ViewName + " AS a ON a.assembly_id=en.parent_id\r\n" +
                        "                        LEFT JOIN " + viewForSecurityPrincipals.ViewName + " AS p ON p.principal_id=en.principal_id\r\n" +
                        "                        LEFT JOIN " + viewForEventModificationTypes.ViewName + " AS e ON e.object_id=en.object_id\r\n" +
                        "                        WHERE en.parent_class=5\r\n" +
                        "                        UNION ALL\r\n" +
                        "                        SELECT \r\n" +
                        "                            en.name AS name,\r\n" +
                        "                            en.object_id AS object_id,\r\n" +
                        "                            en.parent_class AS parent_class,\r\n" +
                        "                            NULL AS assemblyname,\r\n" +
                        "                            NULL AS objectname,\r\n" +
                        "                            NULL AS objectschema,\r\n" +
                        "                            NULL AS objecttype,\r\n" +
                        "                            en.service_name AS service_name,\r\n" +
                        "                            en.broker_instance AS broker_instance,\r\n" +
                        "                            p.name AS owner,\r\n" +
                        "                            en.creator_sid AS creator_sid,\r\n" +
                        "                            e.type AS type\r\n" +
                        "                        FROM " + viewForEventNotifications.ViewName + " en\r\n" +
                        "                        LEFT JOIN " + viewForSecurityPrincipals.ViewName + " AS p ON p.principal_id=en.principal_id\r\n" +
                        "                        LEFT JOIN " + viewForEventModificationTypes.ViewName + " AS e ON e.object_id=en.object_id\r\n" +
                        "                        WHERE en.parent_class <> 1 AND en.parent_class<>5\r\n" +
                        "                        ORDER BY en.object_id, e.type\r\n" +
                        "                        ";
            }
        }

        TableDefinition ISCSimplePopulator.TableDefinition
        {
            get 
            {
                if (this.m_Defn == null)
                {

                    // Twelve components, one per selected column, each copied unchanged.
                    // parent_class is read as a byte and type as an int; objecttype holds two
                    // characters to fit the object type codes. creator_sid and broker_instance are
                    // kept as strings of up to 256 and 128 characters.
                    this.m_Defn = new TableDefinition{
                        new TableDefinitionComponents("name", DBTypes.TVarchar, 128, "name"),
                        new TableDefinitionComponents("object_id", DBTypes.TInt, 0, "object_id"),
                        new TableDefinitionComponents("parent_class", DBTypes.TByte, 0, "parent_class"),
                        new TableDefinitionComponents("assemblyname", DBTypes.TVarchar, 128, "assemblyname"),
                        new TableDefinitionComponents("objectname", DBTypes.TVarchar, 128, "objectname"),
                        new TableDefinitionComponents("objectschema", DBTypes.TVarchar, 128, "objectschema"),
                        new TableDefinitionComponents("objecttype", DBTypes.TVarchar, 2, "objecttype"),
                        new TableDefinitionComponents("service_name", DBTypes.TVarchar, 128, "service_name"),
                        new TableDefinitionComponents("broker_instance", DBTypes.TVarchar, 128, "broker_instance"),
                        new TableDefinitionComponents("owner", DBTypes.TVarchar, 128, "owner"),
                        new TableDefinitionComponents("creator_sid", DBTypes.TVarchar, 256, "creator_sid"),
                        new TableDefinitionComponents("type", DBTypes.TInt, 0, "type"), };
                }
                // Every call returns the same cached instance.
                return this.m_Defn;
            }
        }
    }
}
