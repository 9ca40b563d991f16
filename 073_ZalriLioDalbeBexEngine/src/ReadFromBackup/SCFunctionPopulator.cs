/*
 * Builds the query and field list for reading user-defined functions from the backup's catalog
 * views. The Sql property joins each function object to its owner, schema, SQL module, assembly
 * module and assembly. The TableDefinition property maps those query columns to output fields,
 * copying every one directly except execute_as.
 */
using ZalriLio.DalbeBex.Engine.ReadFromBackup;
using System.Data.OleDb;
using ZalriLio.Shared.SQL;

namespace ZalriLio.DalbeBex.Engine.ReadFromBackup
{
	internal sealed class SCFunctionPopulator: ISCSimplePopulator
	{
		private TableDefinition m_Defn = null;
		private BackupViews m_BackupViews;

		internal SCFunctionPopulator(BackupViews backupViews)
		{
			m_BackupViews = backupViews;
		}

		#region ISCSimplePopulator Members

		string ISCSimplePopulator.Sql 
		{
			get 
			{
				BackupView authIDS = m_BackupViews.GetView(BackupViewDefinitions.SYS_DATABASE_PRINCIPALS);
				BackupView extPropsView = m_BackupViews.GetView(BackupViewDefinitions.SYS_EXTENDED_PROPERTIES);
				BackupView assemblies = m_BackupViews.GetView(BackupViewDefinitions.SYS_ASSEMBLIES);
				BackupView assemblymodules = m_BackupViews.GetView(BackupViewDefinitions.SYS_ASSEMBLY_MODULES);
				BackupView sqlmodules = m_BackupViews.GetView(BackupViewDefinitions.SYS_SQL_MODULES);		
				BackupView schemas = m_BackupViews.GetView(BackupViewDefinitions.SYS_SCHEMAS);
				BackupView objects = m_BackupViews.GetView(BackupViewDefinitions.SYS_OBJECTS);
				
				// Only function type codes IF, FN, TF, FT, FS and AF are read. An object is
				// skipped when is_ms_shipped is 1, or when it has an object-level extended
				// property (class 1, minor_id 0) named microsoft_database_tools_support.
				// null_on_null_input prefers the assembly module's value and falls back to the SQL
				// module's. execute_as_owner is 1 when the applicable module's
				// execute_as_principal_id is -2. The SQL-module CASE always yields 0 or 1, so the
				// result is 0 rather than NULL even when neither module row exists. encrypted is 1
				// whenever no SQL module definition is found, which includes functions that have
				// no SQL module row at all.
				string strSQLSELECT = @"SELECT 
                            s.name AS FunctionName, 
                            p.name AS FunctionOwner,
                            ss.name AS SchemaName,
                            s.object_id AS id,
                            (CASE WHEN sm.is_schema_bound IS NULL THEN 0 ELSE sm.is_schema_bound END) AS SchemaBound,
                            (CASE WHEN sm.uses_ansi_nulls IS NULL THEN 0 ELSE sm.uses_ansi_nulls END) AS AnsiNulls,
                            (CASE WHEN sm.uses_quoted_identifier IS NULL THEN 0 ELSE sm.uses_quoted_identifier END) AS QuotedIdentifier,
                            s.type AS FunctionType,
                            am.assembly_class AS assembly_class,
                            am.assembly_method AS assembly_method,
                            (CASE WHEN am.null_on_null_input IS NULL THEN sm.null_on_null_input ELSE am.null_on_null_input END) AS null_on_null_input,
                            p2.name AS p2name,
                            p3.name AS p3name,
                            (CASE 
                                WHEN am.object_id IS NOT NULL THEN (CASE WHEN am.execute_as_principal_id = -2 THEN 1 ELSE 0 END)
                                WHEN (CASE WHEN sm.execute_as_principal_id = -2 THEN 1 ELSE 0 END) IS NOT NULL THEN (CASE WHEN sm.execute_as_principal_id = -2 THEN 1 ELSE 0 END)
                                ELSE NULL END) AS execute_as_owner,   
                            a.name AS assembly,
                            case when sm.definition is null THEN 1 else 0 END AS encrypted
                        FROM " + objects.ViewName + @" s
                        LEFT JOIN " + authIDS.ViewName + @" AS p ON p.principal_id=s.principal_id
                        LEFT JOIN " + schemas.ViewName + @" AS ss ON ss.schema_id=s.schema_id
                        LEFT JOIN " + sqlmodules.ViewName + @" AS sm ON sm.object_id=s.object_id
                        LEFT JOIN " + assemblymodules.ViewName + @" AS am ON am.object_id=s.object_id
                        LEFT JOIN " + assemblies.ViewName + @" AS a ON a.assembly_id=am.assembly_id
                        LEFT JOIN " + authIDS.ViewName + @" AS p2 ON p2.principal_id=am.execute_as_principal_id
                        LEFT JOIN " + authIDS.ViewName + @" AS p3 ON p3.principal_id=sm.execute_as_principal_id
                        WHERE s.type IN ('IF', 'FN', 'TF', 'FT', 'FS', 'AF') AND
                        ((CASE WHEN s.is_ms_shipped = 1 then 1
    	                            WHEN (SELECT xp.major_id FROM " + extPropsView.ViewName + @" xp WHERE 
                                          xp.major_id = s.object_id AND xp.minor_id = 0 AND xp.class = 1 AND 
                                          xp.name = 'microsoft_database_tools_support') IS NOT NULL THEN 1
                                    ELSE 0
                        END)=0)";

				return strSQLSELECT;
			}
		}

		TableDefinition ISCSimplePopulator.TableDefinition 
		{
			get 
			{
				// Built on the first read and reused on every later read.
				if (m_Defn == null)
				{
					m_Defn = new TableDefinition();
					m_Defn.Add(new TableDefinitionComponents("FunctionName",  DBTypes.TVarchar,  128, "FunctionName"));
					m_Defn.Add(new TableDefinitionComponents("FunctionOwner",  DBTypes.TVarchar,  128, "FunctionOwner"));
					m_Defn.Add(new TableDefinitionComponents("SchemaName",  DBTypes.TVarchar,  128, "SchemaName"));
					m_Defn.Add(new TableDefinitionComponents("id",  DBTypes.TInt, 0, "id"));
					m_Defn.Add(new TableDefinitionComponents("SchemaBound", DBTypes.TBool, 0, "SchemaBound"));
					m_Defn.Add(new TableDefinitionComponents("AnsiNulls", DBTypes.TBool, 0, "AnsiNulls"));
					m_Defn.Add(new TableDefinitionComponents("QuotedIdentifier", DBTypes.TBool, 0, "QuotedIdentifier"));
					m_Defn.Add(new TableDefinitionComponents("FunctionType", DBTypes.TVarchar,  2, "FunctionType"));
					m_Defn.Add(new TableDefinitionComponents("assembly_class", DBTypes.TVarchar,  128, "assembly_class"));
					m_Defn.Add(new TableDefinitionComponents("assembly_method", DBTypes.TVarchar,  128, "assembly_method"));
					m_Defn.Add(new TableDefinitionComponents("null_on_null_input", DBTypes.TBool,  0, "null_on_null_input"));
					// execute_as is the only computed field: TDCFuncs.FuncCoalesce receives
					// p2name, the assembly module's execute-as principal, and then p3name, the SQL
					// module's.
					m_Defn.Add(new TableDefinitionComponents("execute_as", DBTypes.TVarchar, 256, new string[] {"p2name", "p3name"}, TableDefinitionComponents.TDCFuncs.FuncCoalesce));
					m_Defn.Add(new TableDefinitionComponents("execute_as_owner",  DBTypes.TBool,  0, "execute_as_owner"));
					m_Defn.Add(new TableDefinitionComponents("assembly",  DBTypes.TVarchar,  128, "assembly"));
					m_Defn.Add(new TableDefinitionComponents("encrypted",  DBTypes.TBool,  0, "encrypted"));
				}
				return m_Defn;
			}
		}

		#endregion
	}
}
