/*
 * Builds the module text rows used for data comparison from backup views, mapping every component
 * straight from a column with no per-row lookups. The first branch keeps module definitions whose
 * object type is a trigger, view or default, or whose id belongs to a database-level DDL trigger.
 * The second branch adds every default-constraint definition. Rows are ordered by id, colid and
 * number.
 */
namespace ZalriLio.DalbeBex.Engine.ReadFromBackup
{
    sealed internal class SCCommentsForDataComparePopulator : ISCSimplePopulator
    {
        /// <summary>
        /// Created on the first read of TableDefinition and reused afterwards.
        /// </summary>
        TableDefinition m_Defn;
        readonly BackupViews m_BackupViews;

        internal SCCommentsForDataComparePopulator(BackupViews backupViews)
        {
            this.m_BackupViews = backupViews;
        }

        string ISCSimplePopulator.Sql
        {
            get {
                // The local names do not match their views: viewForSysAllObects holds DdlTriggers
                // and viewForSysTableModifications holds DefaultConstraintComments.
                BackupView procedureDefinition = m_BackupViews.GetView(BackupView.ProcedureDefinition);
                BackupView viewForComments = m_BackupViews.GetView(BackupView.SysComments);
                BackupView viewForSysAllObects = m_BackupViews.GetView(BackupView.DdlTriggers);
                BackupView viewForSysTableModifications = m_BackupViews.GetView(BackupView.DefaultConstraintComments);
                // In the first branch the LEFT JOIN leaves the so columns null for modules with no
                // ProcedureDefinition row. Such rows survive only through the DDL-trigger
                // subquery, and their number and IsDefault come out 0 because a null type matches
                // no CASE branch. Encrypted is always 0. Default-constraint rows take
                // QuotedIdentifier from a module row with the same object_id, or 0 when none
                // matches, and always report IsDefault 1 and number 0.
                return  "SELECT \r\n" +
                            "                            sm.object_id AS id, \r\n" +
                            "                            sm.definition AS text,\r\n" +
                            "                            sm.imageval AS imageval, \r\n" +
                            "                            1 AS colid, \r\n" +
                            "                            (CASE WHEN so.type = 'P ' OR so.type='RF' THEN 1 ELSE 0 END) AS number, \r\n" +
                            "                            0 AS Encrypted,\r\n" +
                            "                            (CASE WHEN so.type = 'D ' THEN 1 ELSE 0 END) AS IsDefault,\r\n" +
                            "                            (CASE WHEN sm.uses_quoted_identifier IS NULL THEN 0 ELSE sm.uses_quoted_identifier END) AS QuotedIdentifier,\r\n" +
                            "                            NULL AS ctext\r\n" +
                            "                        FROM " + viewForComments.ViewName + " sm \r\n" +
                            "                        LEFT JOIN " + procedureDefinition.ViewName + " AS so ON so.object_id = sm.object_id\r\n" +
                            "                        WHERE \r\n" +
                            "                        (\r\n" +
                            "\t                        so.type IN ('TR','V ','D ') OR \r\n" +
                            "\t                        sm.object_id IN (SELECT st.object_id FROM " + viewForSysAllObects.ViewName + " st WHERE st.parent_class=0)\r\n" +
                            "                        )\r\n" +
                            "                        UNION ALL\r\n" +
                            "                        SELECT\r\n" +
                            "                            sdc.object_id AS id, \r\n" +
                            "                            sdc.definition AS text, \r\n" +
                            "                            NULL AS imageval,\r\n" +
                            "                            sdc.parent_column_id AS colid, \r\n" +
                            "                            0 AS number, \r\n" +
                            "                            0 AS Encrypted,\r\n" +
                            "                            1 AS IsDefault,\r\n" +
                            "                            (CASE WHEN sm.uses_quoted_identifier IS NULL THEN 0 ELSE sm.uses_quoted_identifier END) AS QuotedIdentifier,\r\n" +
                            "                            NULL AS ctext\r\n" +
                            "                        FROM " + viewForSysTableModifications.ViewName + "  sdc\r\n" +
                            "                        LEFT JOIN " + viewForComments.ViewName + " AS sm ON sm.object_id = sdc.object_id\r\n" +
                            "                        ORDER BY id, colid, number  ";
            }
        }

        /// <summary>
        /// Each component copies the column of the same name; ctext allows 4000 characters.
        /// </summary>
        TableDefinition ISCSimplePopulator.TableDefinition
        {
            get {
                // Built once per populator; later reads return the same instance.
                if (m_Defn == null)
                {

                    m_Defn = new TableDefinition{
                        new TableDefinitionComponents("id", DBTypes.TInt, 0, "id"),
                        new TableDefinitionComponents("text", DBTypes.TVarchar, 4000, "text"),
                        new TableDefinitionComponents("colid", DBTypes.TInt, 0, "colid"),
                        new TableDefinitionComponents("number", DBTypes.TInt, 0, "number"),
                        new TableDefinitionComponents("Encrypted", DBTypes.TBool, 0, "Encrypted"),
                        new TableDefinitionComponents("IsDefault", DBTypes.TBool, 0, "IsDefault"),
                        new TableDefinitionComponents("QuotedIdentifier", DBTypes.TBool, 0, "QuotedIdentifier"),
                        new TableDefinitionComponents("ctext", DBTypes.TVarchar, 4000, "ctext"), };
                }

                return m_Defn;
            }
        }
    }
}
