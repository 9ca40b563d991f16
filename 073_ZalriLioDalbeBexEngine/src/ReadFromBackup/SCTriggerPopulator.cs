/*
 * Lists triggers of types 'TR' and 'TA' from the backup views and describes the table their rows
 * fill. Unlike the stored procedure populator, every module detail comes from this one query,
 * through joins on the sql modules, assembly modules and assemblies views, so no per-row lookup
 * runs. Only execute_as is derived, by FuncCoalesce over the assembly module's and the sql
 * module's execute-as principal names. The layout is built once and cached in m_Defn.
 */
namespace ZalriLio.DalbeBex.Engine.ReadFromBackup
{
	internal sealed class SCTriggerPopulator : ISCSimplePopulator
	{

		internal SCTriggerPopulator(BackupViews backupViews)
		{
			m_BackupViews=backupViews;
		}
		#region ISCSimplePopulator Members

		string ISCSimplePopulator.Sql
		{
			get
			{
				// Objects serves both as the trigger row s and, joined again as o, as the
				// trigger's parent with os as its schema; Users is joined three times, as p for
				// the owner and as p2 and p3 for the assembly module's and the sql module's
				// execute-as principal.
				var so=m_BackupViews.GetView(BackupViews.ViewIndex.Objects);
				var us=m_BackupViews.GetView(BackupViews.ViewIndex.Users);
				var cols=m_BackupViews.GetView(BackupViews.ViewIndex.Schemas);
				var sm=m_BackupViews.GetView(BackupViews.ViewIndex.SqlModules);
				var am=m_BackupViews.GetView(BackupViews.ViewIndex.AssemblyModules);
				var a=m_BackupViews.GetView(BackupViews.ViewIndex.Assemblies);
				var sentTrig=m_BackupViews.GetView(BackupViews.ViewIndex.SysSqlTriggers);
				var trigEvents=m_BackupViews.GetView(BackupViews.ViewIndex.TriggerEvents);

				// The INNER JOIN on the triggers view keeps only objects that have a trigger row.
				// The events join is one-to-many: a trigger with two event rows yields two result
				// rows, and one with none yields a single row with null event columns.
				// null_on_null_input prefers the assembly module value over the sql module one.
				// execute_as_owner uses the assembly module's principal test when that row exists
				// and otherwise the sql module's, each giving 1 when the principal id is -2.
				// encrypted is 1 when the definition is NULL.
				return
					@"
                    SELECT 
                        s.name AS TriggerName, 
                        p.name AS TriggerOwner,
                        ss.name AS SchemaName,
                        s.object_id AS id,
                        (CASE WHEN sm.is_schema_bound IS NULL THEN 0 ELSE sm.is_schema_bound END) AS SchemaBound,
                        (CASE WHEN sm.uses_ansi_nulls IS NULL THEN 0 ELSE sm.uses_ansi_nulls END) AS AnsiNulls,
                        (CASE WHEN sm.uses_quoted_identifier IS NULL THEN 0 ELSE sm.uses_quoted_identifier END) AS QuotedIdentifier,
                        s.type AS ProcedureType,
                        am.assembly_class AS assembly_class,
                        am.assembly_method AS assembly_method,
                        (CASE WHEN am.null_on_null_input IS NULL THEN sm.null_on_null_input ELSE am.null_on_null_input END) AS null_on_null_input,
                        p2.name AS p2Name,
                        p3.name AS p3Name,
                        (CASE 
                                WHEN am.object_id IS NOT NULL THEN (CASE WHEN am.execute_as_principal_id = -2 THEN 1 ELSE 0 END)
                                WHEN (CASE WHEN sm.execute_as_principal_id = -2 THEN 1 ELSE 0 END) IS NOT NULL THEN (CASE WHEN sm.execute_as_principal_id = -2 THEN 1 ELSE 0 END)
                                ELSE NULL END) AS execute_as_owner,                        
                        a.name AS assembly,
                        o.name AS ParentName,
                        o.object_id AS ParentID,
                        os.name AS ParentSchema,
                        t.type AS TriggerType,
                        t.is_instead_of_trigger AS IsInsteadOfTrigger,
                        ~t.is_instead_of_trigger AS IsAfterTrigger,
                        (o.type = 'U ') AS IsTable,
                        (o.type = 'V ') AS IsView,
                        e.type AS EventType,
                        e.is_first AS FireFirst,
                        e.is_last AS FireLast,
                        (case when sm.definition is null THEN 1 else 0 END) AS encrypted,
                        t.is_not_for_replication AS NotForReplication,
                        t.is_disabled AS IsDisabled
                    FROM " + so.ViewName + @" s
                    LEFT JOIN " + us.ViewName + @" AS p ON p.principal_id=s.principal_id
                    LEFT JOIN " + cols.ViewName + @" AS ss ON ss.schema_id=s.schema_id
                    LEFT JOIN " + sm.ViewName + @" AS sm ON sm.object_id=s.object_id
                    LEFT JOIN " + am.ViewName + @" AS am ON am.object_id=s.object_id
                    LEFT JOIN " + a.ViewName + @" AS a ON a.assembly_id=am.assembly_id
                    LEFT JOIN " + us.ViewName + @" AS p2 ON p2.principal_id=am.execute_as_principal_id
                    LEFT JOIN " + us.ViewName + @" AS p3 ON p3.principal_id=sm.execute_as_principal_id
                    INNER JOIN " + sentTrig.ViewName + @" AS t ON t.object_id=s.object_id
                    LEFT JOIN " + so.ViewName + @" AS o ON o.object_id=t.parent_id
                    LEFT JOIN " + cols.ViewName + @" AS os ON os.schema_id=o.schema_id
                    LEFT JOIN " + trigEvents.ViewName + @" AS e on e.object_id=s.object_id
                    WHERE s.type IN ('TR', 'TA')";
			}
		}

		TableDefinition ISCSimplePopulator.TableDefinition
		{
			get
			{
				if (m_Defn == null)
				{
                    // execute_as is the only column not copied from a query column of the same
                    // alias: FuncCoalesce receives p2Name then p3Name, so the assembly module's
                    // principal comes first. ParentId reads the query's ParentID alias.
                    m_Defn = new TableDefinition()
						{
							new TableDefinitionComponents("TriggerName",DBTypes.TVarchar,128,"TriggerName"),
							new TableDefinitionComponents("TriggerOwner",DBTypes.TVarchar,128,"TriggerOwner"),
							new TableDefinitionComponents("SchemaName",DBTypes.TVarchar,128,"SchemaName"),
							new TableDefinitionComponents("id",DBTypes.TInt,0,"id"),
							new TableDefinitionComponents("SchemaBound",DBTypes.TBool,0,"SchemaBound"),
							new TableDefinitionComponents("AnsiNulls",DBTypes.TBool,0,"AnsiNulls"),
							new TableDefinitionComponents("QuotedIdentifier",DBTypes.TBool,0,"QuotedIdentifier"),
							new TableDefinitionComponents("ProcedureType",DBTypes.TVarchar,5,"ProcedureType"),
							new TableDefinitionComponents("assembly_class",DBTypes.TVarchar,128,"assembly_class"),
							new TableDefinitionComponents("assembly_method",DBTypes.TVarchar,128,"assembly_method"),
							new TableDefinitionComponents("null_on_null_input",DBTypes.TBool,0,"null_on_null_input"),
							new TableDefinitionComponents("execute_as",DBTypes.TVarchar,256,new string[]{"p2Name","p3Name"},TableDefinitionComponents.TDCFuncs.FuncCoalesce),
							new TableDefinitionComponents("execute_as_owner",DBTypes.TBool,0,"execute_as_owner"),
							new TableDefinitionComponents("assembly",DBTypes.TVarchar,128,"assembly"),
							new TableDefinitionComponents("ParentName",DBTypes.TVarchar,128,"ParentName"),
							new TableDefinitionComponents("ParentId",DBTypes.TInt,0,"ParentID"),
							new TableDefinitionComponents("ParentSchema",DBTypes.TVarchar,128,"ParentSchema"),
							new TableDefinitionComponents("TriggerType",DBTypes.TVarchar,5,"TriggerType"),
							new TableDefinitionComponents("IsInsteadOfTrigger",DBTypes.TBool,0,"IsInsteadOfTrigger"),
							new TableDefinitionComponents("IsAfterTrigger",DBTypes.TBool,0,"IsAfterTrigger"),
							new TableDefinitionComponents("IsTable",DBTypes.TBool,0,"IsTable"),
							new TableDefinitionComponents("IsView",DBTypes.TBool,0,"IsView"),
							new TableDefinitionComponents("EventType",DBTypes.TInt,0,"EventType"),
							new TableDefinitionComponents("FireFirst",DBTypes.TBool,0,"FireFirst"),
							new TableDefinitionComponents("FireLast",DBTypes.TBool,0,"FireLast"),
							new TableDefinitionComponents("encrypted",DBTypes.TBool,0,"encrypted"),
							new TableDefinitionComponents("NotForReplication",DBTypes.TBool,0,"NotForReplication"),
							new TableDefinitionComponents("IsDisabled",DBTypes.TBool,0,"IsDisabled"),
						};
				}
				return this.m_Defn;
			}
		}

		#endregion

		#region Class Member Declarations
		private TableDefinition m_Defn;
        private readonly BackupViews m_BackupViews;
		#endregion
    }
}
