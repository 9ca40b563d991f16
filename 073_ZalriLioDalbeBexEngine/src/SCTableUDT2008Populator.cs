/*
 * Supplies the query and column layout for loading types together with their schema name and the
 * name of the object their type_table_object_id refers to. Sql joins the type view to the schema
 * and object views resolved from BackupViews when read. TableDefinition lists the four resulting
 * columns under the query's aliases.
 */
using JetBrains.Annotations;
using ZalriLio.DalbeBex.Engine.ReadFromBackup;

internal sealed class SCTableUDT2008Populator : ISCSimplePopulator
{
    [CanBeNull]
    private TableDefinition m_Defn;
    private readonly BackupViews m_BackupViews;
    internal SCTableUDT2008Populator(BackupViews backupViews)
    {
        m_BackupViews = backupViews;
    }

    string ISCSimplePopulator.Sql
    {
        get
        {
            var typeView = m_BackupViews.GetView(TableDefinerTypes.Type);
            var schemaView = m_BackupViews.GetView(TableDefinerTypes.Schema);
            var objectView = m_BackupViews.GetView(TableDefinerTypes.Object);

            // There is no WHERE clause, so every row of the type view is returned; the LEFT JOINs
            // leave type_schema or table_name NULL when no schema or object row matches.
            return $@"SELECT 
                        tt.name AS type_name,  
                        s.name AS type_schema,
                        so.name AS table_name,
                        tt.type_table_object_id AS type_table_object_id
                    FROM {typeView.ViewName} AS tt
                    LEFT JOIN {schemaView.ViewName} AS s ON tt.schema_id = s.schema_id
                    LEFT JOIN {objectView.ViewName} AS so ON tt.type_table_object_id = so.object_id";
        }
    }

    TableDefinition ISCSimplePopulator.TableDefinition
    {
        get
        {
            // Created once on the first read and reused afterwards.
            if (m_Defn == null)
            {
                m_Defn = new TableDefinition()
                    {
                        new TableDefinitionComponents("type_name", DBTypes.TVarchar, 128, "type_name"),
                        new TableDefinitionComponents("type_schema", DBTypes.TVarchar, 128, "type_schema"),
                        new TableDefinitionComponents("table_name", DBTypes.TVarchar, 128, "table_name"),
                        new TableDefinitionComponents("type_table_object_id", DBTypes.TInt, 0, "type_table_object_id"),
                    };
            }
            return m_Defn;
        }
    }

}
