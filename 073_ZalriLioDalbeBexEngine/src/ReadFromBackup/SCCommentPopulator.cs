/*
 * Loads module text rows from backup views into a fixed table shape, deciding per row whether the
 * object belongs in the result. The SQL unions three sources: general module definitions,
 * default-constraint definitions and numbered procedure definitions, ordered by id, colid and
 * number. Module-definition rows carry a Filter of 1 and a number of -999. For rows whose Filter
 * is 1, the nested __SCSCTCFunction queries the backup once per row to decide whether to keep the
 * row and to supply its number and IsDefault values.
 */
namespace ZalriLio.DalbeBex.Engine.ReadFromBackup
{
    /// <summary>
    /// The definition it exposes is built once and reused, together with the single
    /// __SCSCTCFunction instance that holds per-row state.
    /// </summary>
    sealed internal class SCCommentPopulator : ISCSimplePopulator
    {
        TableDefinition m_Defn;
        readonly BackupViews m_BackupViews;

        internal SCCommentPopulator(BackupViews backupViews)
        {
            this.m_BackupViews = backupViews;
        }

        string ISCSimplePopulator.Sql
        {
            get
            {
                // Only these three views appear in the SQL; each GetView result supplies the
                // ViewName that a FROM clause concatenates.
                BackupView viewForComments = m_BackupViews.GetView(BackupView.SysComments);
                BackupView viewFordefaultConstraintComments = m_BackupViews.GetView(BackupView.DefaultConstraintComments);
                BackupView viewForProcedureComments = m_BackupViews.GetView(BackupView.ProcedureComments);
                // These two lookups discard their results; WantedObject fetches the same
                // DdlTriggers and SysObjects views again when it runs its per-row queries.
                m_BackupViews.GetView(BackupView.DdlTriggers);
                m_BackupViews.GetView(BackupView.SysObjects);
                // UNION ALL matches columns by position and takes its names from the first branch,
                // so a column added to one branch must be added at the same position in the
                // others. The -999 in number tags first-branch rows for GetValue to replace, and
                // object_id > 0 filters all three sources.
                return " SELECT \r\n" +
                        "\t                        sm.object_id AS id, \r\n" +
                        "\t                        sm.definition AS text,\r\n" +
                        "                            sm.imageval AS imageval, \r\n" +
                        "\t                        1 AS colid, \r\n" +
                        "\t                        -999 AS number, \r\n" +
                        "\t                        (CASE WHEN sm.definition IS NULL THEN 1 ELSE 0 END) AS Encrypted,\r\n" +
                        "                            1 AS Filter,\r\n" +
                        "\t                        0 AS IsDefault,\r\n" +
                        "\t                        (CASE WHEN sm.uses_quoted_identifier IS NULL THEN 0 ELSE sm.uses_quoted_identifier END) AS QuotedIdentifier,\r\n" +
                        "\t                        NULL AS ctext\r\n" +
                        "                         FROM " + viewForComments.ViewName + " sm WHERE sm.object_id > 0\r\n" +
                        "                         UNION ALL\r\n" +
                        "                         SELECT\r\n" +
                        " \t                        dc.object_id AS id, \r\n" +
                        " \t                        dc.definition AS text, \r\n" +
                        "                            NULL AS imageval,\r\n" +
                        " \t                        dc.parent_column_id AS colid, \r\n" +
                        " \t                        0 AS number, \r\n" +
                        "\t                        0 AS Encrypted,\r\n" +
                        "\t                        1 AS IsDefault,\r\n" +
                        "                            0 AS Filter,\r\n" +
                        " \t                        (CASE WHEN dc.uses_quoted_identifier IS NULL THEN 0 ELSE dc.uses_quoted_identifier END)  AS QuotedIdentifier,\r\n" +
                        " \t                        NULL AS ctext\r\n" +
                        "                         FROM " + viewFordefaultConstraintComments.ViewName + " dc WHERE dc.object_id > 0\r\n" +
                        "                         UNION ALL \r\n" +
                        "                         SELECT\r\n" +
                        "\t                         np.object_id AS id, \r\n" +
                        "\t                         np.definition AS text, \r\n" +
                        "                             NULL AS imageval,\r\n" +
                        "\t                         1 AS colid, \r\n" +
                        "\t                         np.procedure_number AS number, \r\n" +
                        "\t                         (CASE WHEN np.definition IS NULL THEN 1 ELSE 0 END) AS Encrypted,\r\n" +
                        "\t                         0 AS IsDefault,\r\n" +
                        "                             0 AS Filter,\r\n" +
                        "\t                         (CASE WHEN np.uses_quoted_identifier IS NULL THEN 0 ELSE np.uses_quoted_identifier END)  AS QuotedIdentifier,\r\n" +
                        "                         NULL AS ctext\r\n" +
                        "                         FROM " + viewForProcedureComments.ViewName + " np WHERE np.object_id > 0\r\n" +
                        "                        ORDER BY id, colid, number";
            }
        }

        /// <summary>
        /// Three components are computed by the shared function from two source columns each: id
        /// from id and Filter, number from id and number, IsDefault from IsDefault and Filter. The
        /// rest copy one column.
        /// </summary>
        TableDefinition ISCSimplePopulator.TableDefinition
        {
            get {
                if (m_Defn == null)
                {
                    // One instance serves all three computed components, so the state left by the
                    // id component's lookup is what number and IsDefault read afterwards.
                    __SCSCTCFunction tcf = new __SCSCTCFunction(this.m_BackupViews);
                    m_Defn = new TableDefinition{
                        new TableDefinitionComponents("id", DBTypes.TInt, 0, new string[2]{"id", "Filter"}, tcf),
                        new TableDefinitionComponents("text", DBTypes.TVarchar, 4000, "text"),
                        new TableDefinitionComponents("imageval", DBTypes.TByteArray, 4000, "imageval"),
                        new TableDefinitionComponents("colid", DBTypes.TInt, 0, "colid"),
                        new TableDefinitionComponents("number", DBTypes.TInt, 0, new string[2]{"id", "number"}, tcf),
                        new TableDefinitionComponents("Encrypted", DBTypes.TBool, 0, "Encrypted"),
                        new TableDefinitionComponents("IsDefault", DBTypes.TBool, 0, new string[2]{"IsDefault", "Filter"}, tcf),
                        new TableDefinitionComponents("QuotedIdentifier", DBTypes.TBool, 0, "QuotedIdentifier"),
                        new TableDefinitionComponents("ctext", DBTypes.TVarchar, 128, "ctext"), };
                }

                return m_Defn;
            }
        }

        /// <summary>
        /// Computes id, number and IsDefault for a row, running backup queries when the row's
        /// Filter is 1 and keeping the looked-up flags in fields until the next lookup.
        /// </summary>
        sealed internal class __SCSCTCFunction :
            TableDefinitionComponents.ITCFunction
        {
            readonly BackupViews m_BackupViews;
            /// <summary>
            /// Last IsDefault from WantedObject; starts as false, then holds a database value or
            /// 0L.
            /// </summary>
            object m_IsDefault;
            /// <summary>
            /// Last number from WantedObject; null until the first lookup runs.
            /// </summary>
            object m_Number;

            internal __SCSCTCFunction(BackupViews backupViews)
            {
                this.m_BackupViews = backupViews;
                this.m_IsDefault = false;
            }

            /// <summary>
            /// Returns whether the object exists in SysObjects with one of the listed type codes,
            /// or failing that, whether it is a database-level DDL trigger (parent_class 0). A type
            /// 'P ' object gives IsDefault 0 and number 1, and a 'D ' object gives IsDefault 1 and
            /// number 0.
            /// </summary>
            bool WantedObject(int objID)
            {
                BackupView viewForSysTableModifications = m_BackupViews.GetView(BackupView.DdlTriggers);
                BackupView viewForObjects = m_BackupViews.GetView(BackupView.SysObjects);
                System.Data.IDbCommand scmd = m_BackupViews.GetCommand();
                // CommandTimeout is in seconds, so 60000 allows about 16.7 hours.
                scmd.CommandTimeout = 60000;
                scmd.CommandText =  "SELECT \r\n" +
                                    "                           (CASE WHEN so.type='D ' THEN 1 ELSE 0 END) AS IsDefault,\r\n" +
                                    "                           (CASE WHEN so.type = 'P ' OR so.type='RF' THEN 1 ELSE 0 END) AS number\r\n" +
                                    "                        FROM " + viewForObjects.ViewName + " so \r\n" +
                                    "                        WHERE so.object_id = " + objID + " AND so.type IN ('P ','PC','RF','X ','V ','TA','TR','IF','IS','FN','FS','IF','FT','TF','D ')";
                DatabaseHelperResultSet resultSet = DatabaseHelperResultSetDataReader.NewInstance(scmd, scmd.ExecuteReader());
                bool retVal = resultSet.Read();
                if (retVal)
                {
                    m_IsDefault = resultSet["IsDefault"];
                    m_Number = resultSet["number"];
                }

                resultSet.Close();

                // This fallback runs for objects absent from SysObjects or of an unlisted type:
                // only a database-level DDL trigger with this id keeps the row.
                if (!retVal)
                {
                    scmd = m_BackupViews.GetCommand();
                    scmd.CommandTimeout = 60000;
                    scmd.CommandText = "SELECT 1 FROM " + viewForSysTableModifications.ViewName + " st WHERE st.parent_class=0 AND st.object_id=" + objID;
                    resultSet = DatabaseHelperResultSetDataReader.NewInstance(scmd, scmd.ExecuteReader());
                    retVal = resultSet.Read();
                    // Both flags become 0L whatever the trigger check finds.
                    m_IsDefault = 0L;
                    m_Number = 0L;
                    resultSet.Close();
                }

                return retVal;
            }

            /// <summary>
            /// args holds the two source columns named in the component's definition, in that
            /// order, and must contain boxed long values; the (long) unboxing casts throw
            /// InvalidCastException for any other boxed type, DBNull included.
            /// </summary>
            object TableDefinitionComponents.ITCFunction.GetValue(TableDefinitionComponents tdc, object[] args, out bool saveMe)
            {
                saveMe = true;

                if (tdc.Name == "id")
                {
                    // A Filter of 1 triggers the per-object lookup; a false result keeps the id
                    // but reports saveMe false.
                    if (((long)args[1]) == 1)
                    {
                        if (!WantedObject((int)(long)args[0]))
                            saveMe = false;
                    }

                    return args[0];
                }
                if (tdc.Name == "number")
                {
                    // -999 marks first-branch rows, whose number comes from the preceding id
                    // lookup, for example 1 for a procedure.
                    if (((long)args[1]) == -999)
                        return this.m_Number;

                    return args[1];
                }
                if (tdc.Name == "IsDefault")
                {
                    // Here args[1] is Filter, so for a Filter of 1 the looked-up flag wins;
                    // otherwise the selected IsDefault is returned.
                    if (((long)args[1]) == 1)
                        return this.m_IsDefault;

                    return args[0];
                }
                // Any other component name yields null with saveMe true.
                return null;
            }
        }
    }
}
