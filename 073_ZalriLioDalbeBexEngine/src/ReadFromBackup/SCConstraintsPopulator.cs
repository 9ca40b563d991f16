/*
 * Reads check constraints from backup views, one row per constraint. Each row carries the owning
 * table, its schema, the referenced column name, the constraint flags and the definition, ordered
 * by table name and then constraint name. The table definition copies each column unchanged, so
 * the SQL aliases are the names consumers see.
 */
namespace ZalriLio.DalbeBex.Engine.ReadFromBackup
{
    sealed internal class SCConstraintsPopulator : ISCSimplePopulator
    {
        TableDefinition m_Defn;
        readonly BackupViews m_BackupViews;

        internal SCConstraintsPopulator(BackupViews backupViews)
        {
            this.m_BackupViews = backupViews;
        }

        string ISCSimplePopulator.Sql
        {
            get {
                // Four views feed the query: check constraints, objects for the parent table,
                // schemas and columns.
                BackupView viewForCheckConstraints = m_BackupViews.GetView(BackupView.CheckConstraints);
                BackupView viewForSysObjects = m_BackupViews.GetView(BackupView.SysObjects);
                BackupView viewForSchemas = m_BackupViews.GetView(BackupView.SysSchemas);
                BackupView viewForSysColumns = m_BackupViews.GetView(BackupView.SysColumns);

                // The INNER JOIN on the parent object drops constraints whose parent_object_id has
                // no row in the objects view. The LEFT JOINs keep the constraint, with a null
                // TableOwner or ColumnName, when the schema or column is missing. A column must
                // match on both column id and parent object, so a parent_column_id with no
                // matching column leaves ColumnName null. is_not_trusted is exposed as
                // WithNoCheck, and is_system_named becomes 1 or 0, with null counting as 0.
                return  "\r\n" +
                        "                        SELECT  so.name AS TableName,\r\n" +
                        "                                ss.name AS TableOwner, \r\n" +
                        "                                cc.name AS ConstraintName,\r\n" +
                        "                                cc.object_id AS Constraint_id,\r\n" +
                        "                                cc.is_not_for_replication AS NotForReplication,\r\n" +
                        "                                cc.is_not_trusted AS WithNoCheck,\r\n" +
                        "                                cc.is_disabled AS Disabled,\r\n" +
                        "                                sc.name AS ColumnName,\r\n" +
                        "                                cc.parent_column_id AS colid, \r\n" +
                        "                                cc.definition AS Text,\r\n" +
                        "                                (CASE WHEN cc.is_system_named = 1 THEN 1 ELSE 0 END) As is_system_named\r\n" +
                        "                                FROM " + viewForCheckConstraints.ViewName + " cc \r\n" +
                        "                                INNER JOIN " + viewForSysObjects.ViewName + " so ON so.object_id=cc.parent_object_id \r\n" +
                        "                                LEFT JOIN " + viewForSchemas.ViewName + " ss ON ss.schema_id=so.schema_id\r\n" +
                        "                                LEFT JOIN " + viewForSysColumns.ViewName + " sc ON sc.column_id=cc.parent_column_id AND sc.object_id=cc.parent_object_id \r\n" +
                        "                                ORDER BY so.name, cc.name";
            }
        }

        TableDefinition ISCSimplePopulator.TableDefinition
        {
            get {
                // Built on the first read and cached for later calls.
                if (m_Defn == null)
                {
                    // Names, owners and column names take 128 characters and Text takes 4000;
                    // booleans and ids take no size.
                    m_Defn = new TableDefinition{
                        new TableDefinitionComponents("TableName", DBTypes.TVarchar, 128, "TableName"),
                        new TableDefinitionComponents("TableOwner", DBTypes.TVarchar, 128, "TableOwner"),
                        new TableDefinitionComponents("ConstraintName", DBTypes.TVarchar, 128, "ConstraintName"),
                        new TableDefinitionComponents("Constraint_id", DBTypes.TInt, 0, "Constraint_id"),
                        new TableDefinitionComponents("NotForReplication", DBTypes.TBool, 0, "NotForReplication"),
                        new TableDefinitionComponents("WithNoCheck", DBTypes.TBool, 0, "WithNoCheck"),
                        new TableDefinitionComponents("Disabled", DBTypes.TBool, 0, "Disabled"),
                        new TableDefinitionComponents("ColumnName", DBTypes.TVarchar, 128, "ColumnName"),
                        new TableDefinitionComponents("colid", DBTypes.TInt, 0, "colid"),
                        new TableDefinitionComponents("Text", DBTypes.TVarchar, 4000, "Text"),
                        new TableDefinitionComponents("is_system_named", DBTypes.TBool, 0, "is_system_named"), };
                }

                return m_Defn;
            }
        }
    }
}
