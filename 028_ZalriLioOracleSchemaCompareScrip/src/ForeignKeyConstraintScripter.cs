/*
 * Produces Oracle DDL fragments and ALTER statements for foreign key constraints. Every add path
 * funnels into GetConstraintSql, which writes the optional constraint name, the local columns, the
 * referenced table and columns, the delete rule and the shared constraint options. The public
 * methods differ only in whether local columns are included and which ALTER statement wraps the
 * fragment. Schemas and names go through IScriptInformation so they can be remapped to the target.
 */
using ZalriLio.Oracle.SchemaCompare.ObjectModel;
using ZalriLio.Oracle.Utils;


namespace ZalriLio.Oracle.SchemaCompare.Scripters
{
    public static class ForeignKeyConstraintScripter
    {
        #region Interface methods
        public static string GetAlterTableConstraintSql(IForeignKeyConstraint constraint, ConstraintScriptOptions constraintScriptOptions, IScriptInformation scriptInfo)
        {
            string parentQualName = scriptInfo.GetMappedFQN(constraint.Parent);
            string constraintSql = GetConstraintSql(scriptInfo.GetMappedSchema(constraint.Parent.Schema), constraint.Parent.Name, constraint, true, constraintScriptOptions, scriptInfo);
            return string.Format("ALTER TABLE {0} ADD {1};", parentQualName, constraintSql);
        }

        public static string GetDropTableConstraintSql(IForeignKeyConstraint constraint, ConstraintScriptOptions constraintScriptOptions, IScriptInformation scriptInfo)
        {
            string parentQualName = scriptInfo.GetMappedFQN(constraint.Parent);
            // The drop statement always names the constraint, using the name from the script
            // options even when the constraint is system-named.
            return string.Format("ALTER TABLE {0} DROP {1};", parentQualName, "CONSTRAINT " + constraintScriptOptions.GetName(constraint));
        }

        public static string GetAlterViewConstraintSql(IForeignKeyConstraint constraint, ConstraintScriptOptions constraintScriptOptions, IScriptInformation scriptInfo)
        {
            string parentQualName = scriptInfo.GetMappedFQN(constraint.Parent);
            string constraintSql = GetConstraintSql(scriptInfo.GetMappedSchema(constraint.Parent.Schema), constraint.Parent.Name, constraint, true, constraintScriptOptions, scriptInfo);
            return string.Format("ALTER VIEW {0} ADD {1};", parentQualName, constraintSql);
        }

        /// <summary>
        /// Materialized views are altered with ALTER TABLE here, while the view method above uses
        /// ALTER VIEW.
        /// </summary>
        public static string GetAlterMaterializedViewConstraintSql(IForeignKeyConstraint constraint, ConstraintScriptOptions constraintScriptOptions, IScriptInformation scriptInfo)
        {
            string parentQualName = scriptInfo.GetMappedFQN(constraint.Parent);
            string constraintSql = GetConstraintSql(scriptInfo.GetMappedSchema(constraint.Parent.Schema), constraint.Parent.Name, constraint, true, constraintScriptOptions, scriptInfo);
            return string.Format("ALTER TABLE {0} ADD {1};", parentQualName, constraintSql);
        }

        public static string GetOutOfLineConstraintSql(string parentSchema, string parentName, IForeignKeyConstraint constraint, ConstraintScriptOptions constraintScriptOptions, IScriptInformation scriptInfo)
        {
            return GetConstraintSql(parentSchema, parentName, constraint, true, constraintScriptOptions, scriptInfo);
        }

        /// <summary>
        /// The inline form leaves out FOREIGN KEY and the local column list, so the fragment starts
        /// with the optional name and then REFERENCES.
        /// </summary>
        public static string GetInlineConstraintSql(string parentSchema, string parentName, IForeignKeyConstraint constraint, ConstraintScriptOptions constraintScriptOptions, IScriptInformation scriptInfo)
        {
            return GetConstraintSql(parentSchema, parentName, constraint, false, constraintScriptOptions, scriptInfo);
        }
        #endregion

        /// <summary>
        /// The callers above pass a GetMappedSchema result as parentSchema. It is combined with the
        /// constraint name to ask scriptInfo whether a system name should be used. The CONSTRAINT
        /// clause is written only for user-named constraints that scriptInfo does not flag this
        /// way.
        /// </summary>
        private static string GetConstraintSql(string parentSchema, string parentName, IForeignKeyConstraint constraint, bool includeColumns, ConstraintScriptOptions constraintScriptOptions, IScriptInformation scriptInfo)
        {
            var sw = new StringWriter();

            if (!constraint.SystemName)
            {
                string name = constraintScriptOptions.GetName(constraint);
                if (!scriptInfo.UseSystemConstraintName(scriptInfo.GetMappedFQN(parentSchema, name)))
                {
                    sw.AppendFormat("CONSTRAINT {0} ", name);
                }
            }

            if (includeColumns)
            {
                sw.Append("FOREIGN KEY ");
                // Columns maps each local column (Key) to its referenced column (Value). Both
                // parenthesized lists are built from the same pairs, so their positions line up.
                sw.AppendParensList(constraint.Columns, delegate(System.Collections.Generic.KeyValuePair<string, string> kvp) { return StringUtils.QualifyName(kvp.Key); });
                sw.Append(' ');
            }

            sw.AppendFormat("REFERENCES {0} ", scriptInfo.GetMappedFQN(constraint.ReferencedIndex.Parent));
            sw.AppendParensList(constraint.Columns, delegate(System.Collections.Generic.KeyValuePair<string, string> kvp) { return StringUtils.QualifyName(kvp.Value); });

            // Only CASCADE and SET NULL are written; any other action adds nothing.
            switch (constraint.OnDeleteAction)
            {
                case ForeignKeyOnDeleteAction.Cascade:
                    sw.Append(" ON DELETE CASCADE");
                    break;
                case ForeignKeyOnDeleteAction.SetNull:
                    sw.Append(" ON DELETE SET NULL");
                    break;
            }

            // The shared constraint options come last, after the delete rule.
            ConstraintScripter.AppendConstraintOptions(constraint, sw);

            return sw.ToString();
        }
    }
}
