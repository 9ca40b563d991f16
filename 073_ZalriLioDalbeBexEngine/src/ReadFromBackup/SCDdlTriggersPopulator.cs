/*
 * Reads DDL triggers from backup views, keeping those with parent_class 0 that are not marked as
 * shipped. Each trigger is joined to its module definition, any assembly module, the assembly, two
 * execute-as principals and its event types. A trigger with several events yields several rows,
 * and ORDER BY id, e.type keeps one trigger's rows together. The table definition copies most
 * columns and merges the two principal names into one execute_as value.
 */
namespace ZalriLio.DalbeBex.Engine.ReadFromBackup
{
    sealed internal class SCDdlTriggersPopulator : ISCSimplePopulator
    {
        readonly BackupViews m_BackupViews;

        TableDefinition m_Defn;

        internal SCDdlTriggersPopulator(BackupViews backupViews)
        {
            this.m_BackupViews = backupViews;
        }

        string ISCSimplePopulator.Sql
        {
            get {
                // The local names do not match their views: viewForSysTableModifications holds the
                // SysComments view that supplies module text and settings, and
                // viewForSysServerEventTypes holds TriggerEvents.
                BackupView viewForDdlTriggers = m_BackupViews.GetView(BackupView.DdlTriggers);
                BackupView viewForSysTableModifications = m_BackupViews.GetView(BackupView.SysComments);
                BackupView viewForUsers = m_BackupViews.GetView(BackupView.SecurityPrincipals);
                // AssemblyModules and SystemAssemblies describe trigger code held in an assembly;
                // their columns stay null for triggers that have no such row.
                BackupView viewForAssemblyModules = m_BackupViews.GetView(BackupView.AssemblyModules);
                BackupView viewForAssembies = m_BackupViews.GetView(BackupView.SystemAssemblies);
                BackupView viewForSysServerEventTypes = m_BackupViews.GetView(BackupView.TriggerEvents);
                // Every join is a LEFT JOIN, so a trigger lacking a module, assembly, principal or
                // event row still appears, with nulls in those columns. null_on_null_input prefers
                // the assembly module's value and falls back to the SQL module's. SchemaBound,
                // AnsiNulls and QuotedIdentifier turn null into 0. encrypted is 1 whenever no
                // definition text is present, including when no module row matched. The principals
                // view is joined twice: as p2 for the assembly module's execute-as id and as p3
                // for the SQL module's.
                return "SELECT \r\n" +
                                    "                                    t.name AS DdlTriggerName,\r\n" +
                                    "                                    t.object_id AS id,\r\n" +
                                    "                                    t.type AS DdlTriggerType,\r\n" +
                                    "                                    t.is_instead_of_trigger AS IsInsteadOfTrigger,\r\n" +
                                    "                                    t.is_disabled AS IsDisabled,\r\n" +
                                    "                                    am.assembly_class AS assembly_class,\r\n" +
                                    "                                    am.assembly_method AS assembly_method,\r\n" +
                                    "                                    (CASE WHEN am.null_on_null_input IS NULL THEN sm.null_on_null_input ELSE am.null_on_null_input END) AS null_on_null_input,\r\n" +
                                    "                                    (CASE WHEN sm.is_schema_bound IS NULL THEN 0 ELSE sm.is_schema_bound END) AS SchemaBound,\r\n" +
                                    "                                    (CASE WHEN sm.uses_ansi_nulls IS NULL THEN 0 ELSE sm.uses_ansi_nulls END) AS AnsiNulls,\r\n" +
                                    "                                    (CASE WHEN sm.uses_quoted_identifier IS NULL THEN 0 ELSE sm.uses_quoted_identifier END) AS QuotedIdentifier,\r\n" +
                                    "                                    p2.name AS p2Name,\r\n" +
                                    "                                    p3.name AS p3Name,                                    \r\n" +
                                    "                                    a.name AS assembly,\r\n" +
                                    "                                    e.type_desc AS EventType,\r\n" +
                                    "                                    (CASE WHEN sm.definition IS NULL THEN 1 ELSE 0 END) AS encrypted\r\n" +
                                    "                                FROM " + viewForDdlTriggers.ViewName + " t\r\n" +
                                    "                                LEFT JOIN " + viewForSysTableModifications.ViewName + " sm ON sm.object_id=t.object_id\r\n" +
                                    "                                LEFT JOIN " + viewForAssemblyModules.ViewName + " am ON am.object_id=t.object_id\r\n" +
                                    "                                LEFT JOIN " + viewForAssembies.ViewName + " a ON a.assembly_id=am.assembly_id\r\n" +
                                    "                                LEFT JOIN " + viewForUsers.ViewName + " p2 ON p2.principal_id=am.execute_as_principal_id\r\n" +
                                    "                                LEFT JOIN " + viewForUsers.ViewName + " p3 ON p3.principal_id=sm.execute_as_principal_id\r\n" +
                                    "                                LEFT JOIN " + viewForSysServerEventTypes.ViewName + " e on e.object_id=t.object_id\r\n" +
                                    "                                WHERE parent_class = 0 AND is_ms_shipped = 0\r\n" +
                                    "                                ORDER BY id, e.type";
            }
        }

        TableDefinition ISCSimplePopulator.TableDefinition
        {
            get
            {
                // Created on the first read and returned unchanged afterwards.
                if (this.m_Defn == null)
                {
                    // There are fifteen components. Fourteen copy a single column, while
                    // execute_as is computed from p2Name and p3Name through TDCFuncs.FuncCoalesce,
                    // so neither name appears as a component of its own. Strings take 128
                    // characters, except execute_as, assembly and EventType, which take 256.
                    this.m_Defn = new TableDefinition
                    {
                        new TableDefinitionComponents("DdlTriggerName", DBTypes.TVarchar, 128, "DdlTriggerName"),
                        new TableDefinitionComponents("id", DBTypes.TInt, 0, "id"),
                        new TableDefinitionComponents("DdlTriggerType", DBTypes.TVarchar, 128, "DdlTriggerType"),
                        new TableDefinitionComponents("IsInsteadOfTrigger", DBTypes.TBool, 0, "IsInsteadOfTrigger"),
                        new TableDefinitionComponents("IsDisabled", DBTypes.TBool, 0, "IsDisabled"),
                        new TableDefinitionComponents("assembly_class", DBTypes.TVarchar, 128, "assembly_class"),
                        new TableDefinitionComponents("assembly_method", DBTypes.TVarchar, 128, "assembly_method"),
                        new TableDefinitionComponents("null_on_null_input", DBTypes.TBool, 0, "null_on_null_input"),
                        new TableDefinitionComponents("SchemaBound", DBTypes.TBool, 0, "SchemaBound"),
                        new TableDefinitionComponents("AnsiNulls", DBTypes.TBool, 0, "AnsiNulls"),
                        new TableDefinitionComponents("QuotedIdentifier", DBTypes.TBool, 0, "QuotedIdentifier"),
                        new TableDefinitionComponents("execute_as", DBTypes.TVarchar, 256,  new string[2]{"p2Name", "p3Name"}, TableDefinitionComponents.TDCFuncs.FuncCoalesce),
                        new TableDefinitionComponents("assembly", DBTypes.TVarchar, 256, "assembly"),
                        new TableDefinitionComponents("EventType", DBTypes.TVarchar, 256, "EventType"),
                        new TableDefinitionComponents("encrypted", DBTypes.TBool, 0, "encrypted")
         };
                }

                return this.m_Defn;
            }
        }
    }
}
