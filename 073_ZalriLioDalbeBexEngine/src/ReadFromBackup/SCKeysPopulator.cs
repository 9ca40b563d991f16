/*
 * Reads foreign-key definitions from the backup's catalog views, one row per key column. Sql joins
 * each constraint to its columns, to the referencing and referenced objects, to their schemas and
 * to the column names on both sides. TableDefinition maps every query alias one to one onto an
 * output column of the same name.
 */
namespace ZalriLio.DalbeBex.Engine.ReadFromBackup
{
	internal sealed class SCKeysPopulator : ISCSimplePopulator
	{
		private TableDefinition m_Defn;
		private readonly BackupViews m_BackupViews;
		internal SCKeysPopulator(BackupViews backupViews)
		{
			this.m_BackupViews = backupViews;
		}
		string ISCSimplePopulator.Sql
		{
			get
			{
				BackupView schemasView = this.m_BackupViews.GetView(7);
				BackupView referentialConstraintsView = this.m_BackupViews.GetView(59);
				BackupView referentialConstraintColumnsView = this.m_BackupViews.GetView(60);
				BackupView columnsView = this.m_BackupViews.GetView(42);
				BackupView objectsView = this.m_BackupViews.GetView(14);
				// The inner joins drop any constraint whose referencing or referenced object, or
				// either column, is absent from the views. The schema joins are LEFT JOINs, so
				// TableOwner or ReferencedTableOwner can be null. Ordering by constraint name and
				// then constraint_column_id keeps the rows of a multi-column key together, with
				// FieldName and ReferencedFieldName paired in key order; a two-column key, for
				// example, yields two consecutive rows. is_system_named is folded to 1 or 0, and
				// NULL gives 0.
				return "SELECT \r\n                            fs.name AS TableName,\r\n                            fschemas.name AS TableOwner,\r\n                            rs.name AS ReferencedTableName, \r\n                            rschemas.name AS ReferencedTableOwner,\r\n                            sfk.name AS ConstraintName,\r\n                            fc.name AS FieldName,\r\n                            rc.name AS ReferencedFieldName,\r\n                            sfk.is_disabled AS Disabled,\r\n                            sfk.is_not_for_replication AS IsNotForReplication,\r\n                            sfk.update_referential_action AS UpdateReferentialAction,\r\n                            sfk.delete_referential_action AS DeleteReferentialAction,\r\n                            sfk.is_not_trusted AS WithNoCheck,\r\n                            (CASE sfk.is_system_named WHEN 1 THEN 1 ELSE 0 END) As is_system_named,\r\n                            sfk.object_id AS ObjectID\r\n                        FROM " + referentialConstraintsView.ViewName + " AS sfk\r\n                        INNER JOIN " + referentialConstraintColumnsView.ViewName + " AS sfkc ON sfk.object_id=sfkc.constraint_object_id\r\n                        INNER JOIN " + objectsView.ViewName + " AS fs ON sfk.parent_object_id=fs.object_id\r\n                        INNER JOIN " + objectsView.ViewName + " AS rs ON sfk.referenced_object_id=rs.object_id \r\n                        LEFT JOIN " + schemasView.ViewName + " AS fschemas ON fschemas.schema_id=fs.schema_id\r\n                        LEFT JOIN " + schemasView.ViewName + " AS rschemas ON rschemas.schema_id=rs.schema_id\r\n                        INNER JOIN " + columnsView.ViewName + " AS fc ON sfkc.parent_column_id=fc.column_id AND fc.object_id=sfk.parent_object_id\r\n                        INNER JOIN  " + columnsView.ViewName + " AS rc ON sfkc.referenced_column_id=rc.column_id AND rc.object_id=sfk.referenced_object_id\r\n                        ORDER BY sfk.name, sfkc.constraint_column_id";
			}
		}
		TableDefinition ISCSimplePopulator.TableDefinition
		{
			get
			{
				// Built on first use and cached, so later reads return the same definition. Each
				// component's source name must match an alias in Sql; the referential actions are
				// stored as bytes and the flags as booleans.
				if (this.m_Defn == null)
				{
					this.m_Defn = new TableDefinition
					{
						new TableDefinitionComponents("TableName", DBTypes.TVarchar, 128, "TableName"),
						new TableDefinitionComponents("TableOwner", DBTypes.TVarchar, 128, "TableOwner"),
						new TableDefinitionComponents("ReferencedTableName", DBTypes.TVarchar, 128, "ReferencedTableName"),
						new TableDefinitionComponents("ReferencedTableOwner", DBTypes.TVarchar, 128, "ReferencedTableOwner"),
						new TableDefinitionComponents("ConstraintName", DBTypes.TVarchar, 128, "ConstraintName"),
						new TableDefinitionComponents("FieldName", DBTypes.TVarchar, 128, "FieldName"),
						new TableDefinitionComponents("ReferencedFieldName", DBTypes.TVarchar, 128, "ReferencedFieldName"),
						new TableDefinitionComponents("Disabled", DBTypes.TBool, 0, "Disabled"),
						new TableDefinitionComponents("IsNotForReplication", DBTypes.TBool, 0, "IsNotForReplication"),
						new TableDefinitionComponents("UpdateReferentialAction", DBTypes.TByte, 0, "UpdateReferentialAction"),
						new TableDefinitionComponents("DeleteReferentialAction", DBTypes.TByte, 0, "DeleteReferentialAction"),
						new TableDefinitionComponents("WithNoCheck", DBTypes.TBool, 0, "WithNoCheck"),
						new TableDefinitionComponents("is_system_named", DBTypes.TBool, 0, "is_system_named"),
						new TableDefinitionComponents("ObjectID", DBTypes.TInt, 0, "ObjectID")
					};
				}
				return this.m_Defn;
			}
		}
	}
}
