/*
 * Writes Oracle DDL for primary key and unique constraints: drop statements, plus add statements
 * for tables, views and materialized views. The add paths all call GetConstraintSql. It writes the
 * name, the key kind, the columns and the constraint options, and when asked a USING INDEX clause.
 * That clause either adds properties to the implicit index or embeds a full index definition.
 * Output from IndexScripter is written into the same StringWriter, so the order of appends sets
 * the layout of the statement.
 */
using ZalriLio.Oracle.SchemaCompare.ObjectModel;
using ZalriLio.Oracle.Utils;

namespace ZalriLio.Oracle.SchemaCompare.Scripters
{
    public static class IndexConstraintScripter
    {
        #region Drop a constraint
        public static string GetAlterTableDropConstraintSql(IIndexConstraint constraint, ScriptInformation scriptInfo)
        {
            return DropConstraint(constraint, "TABLE", scriptInfo);
        }

        public static string GetAlterViewDropConstraintSql(IIndexConstraint constraint, ScriptInformation scriptInfo)
        {
            return DropConstraint(constraint, "VIEW", scriptInfo);
        }

        public static string GetAlterMaterializedViewDropConstraintSql(IIndexConstraint constraint, ScriptInformation scriptInfo)
        {
            return DropConstraint(constraint, "TABLE", scriptInfo);
        }

        /// <summary>
        /// A primary key is dropped by kind, while a unique constraint is identified by its column
        /// list. DROP INDEX is added only when the constraint has an index object.
        /// </summary>
        private static string DropConstraint(IIndexConstraint constraint, string objectType, ScriptInformation scriptInfo)
        {
            var sw = new StringWriter();
            sw.AppendFormat("ALTER {0} {1} DROP ", objectType, scriptInfo.GetMappedFQN(constraint.Parent));
            if (constraint.PrimaryKey)
            {
                sw.Append("PRIMARY KEY");
            }
            else
            {
                sw.Append("UNIQUE ");
                sw.AppendParensList(constraint.Columns, StringUtils.QualifyName);
            }
            if (constraint.Index != null)
            {
                sw.Append(" DROP INDEX");
            }
            return sw.ToString();
        }
        #endregion

        #region Out of line constraint
        public static string GetAlterTableConstraintSql(IIndexConstraint constraint, ConstraintScriptOptions constraintScriptOptions, IScriptInformation scriptInfo)
        {
            var sw = new StringWriter();
            var addIndexStorageOptions = true;
            // Storage options are left out only when the index belongs to a temporary table; with
            // no index, or any other parent, they are kept.
            if (constraint.Index != null)
            {
                var table = constraint.Index.Parent as ITable;
                if (table != null)
                {
                    addIndexStorageOptions = !table.Temporary;
                }
            }
            GetConstraintSql(sw, scriptInfo.GetMappedSchema(constraint.Parent), constraint.Parent.Name, constraint, true, true, addIndexStorageOptions, constraintScriptOptions, scriptInfo);
            return string.Format("ALTER TABLE {0} ADD {1};", scriptInfo.GetMappedFQN(constraint.Parent), sw);
        }

        public static string GetAlterViewConstraintSql(IIndexConstraint constraint, ConstraintScriptOptions constraintScriptOptions, IScriptInformation scriptInfo)
        {
            var sw = new StringWriter();
            GetConstraintSql(sw, scriptInfo.GetMappedSchema(constraint.Parent), constraint.Parent.Name, constraint, true, true, true, constraintScriptOptions, scriptInfo);
            return string.Format("ALTER VIEW {0} ADD {1};", scriptInfo.GetMappedFQN(constraint.Parent), sw);
        }

        public static string GetAlterMaterializedViewConstraintSql(IIndexConstraint constraint, ConstraintScriptOptions constraintScriptOptions, IScriptInformation scriptInfo)
        {
            var sw = new StringWriter();
            GetConstraintSql(sw, scriptInfo.GetMappedSchema(constraint.Parent), constraint.Parent.Name, constraint, true, true, true, constraintScriptOptions, scriptInfo);
            return string.Format("ALTER TABLE {0} ADD {1};", scriptInfo.GetMappedFQN(constraint.Parent), sw);
        }

        /// <summary>
        /// Emits a DROP PRIMARY KEY statement, with tableName used as given. The mapped schema is
        /// prefixed unless ExcludeTargetSchemaName is set; for example, schema S and table T give
        /// ALTER TABLE S.T DROP PRIMARY KEY;.
        /// </summary>
        public static string GetAlterMaterializedViewConstraintSql(string tableName, IScriptInformation scriptInfo, ITable parent)
        {
            string parentProps = scriptInfo.Options[ObjectModel.Option.ExcludeTargetSchemaName] ? tableName : scriptInfo.GetMappedSchema(parent) + "." + tableName;
            return "ALTER TABLE " + parentProps + " DROP PRIMARY KEY;";
        }

        public static void GetOutOfLineConstraintSql(StringWriter sw, string parentSchema, string parentName, IIndexConstraint constraint, bool includeStorage, ConstraintScriptOptions constraintScriptOptions, IScriptInformation scriptInfo, bool forceCreateIndex = false)
        {
            GetConstraintSql(sw, parentSchema, parentName, constraint, true, true, includeStorage, constraintScriptOptions, scriptInfo, forceCreateIndex);
        }
        #endregion

        #region Build constraint
        /// <summary>
        /// parentSchema is joined with names for the scriptInfo lookups and for the embedded index
        /// definition, so it should already be mapped. forceCreateIndex makes the method embed a
        /// full index definition even when the names match.
        /// </summary>
        public static void GetConstraintSql(StringWriter sw, string parentSchema, string parentName, IIndexConstraint constraint, bool includeColumns, bool includeIndexProperties, bool includeStorage, ConstraintScriptOptions constraintScriptOptions, IScriptInformation scriptInfo, bool forceCreateIndex = false)
        {
            if (!constraint.SystemName)
            {
                string name = constraintScriptOptions.GetName(constraint);
                if (!scriptInfo.UseSystemConstraintName(scriptInfo.GetMappedFQN(parentSchema, name)))
                {
                    sw.AppendFormat("CONSTRAINT {0} ", name);
                }
            }

            sw.Append(constraint.PrimaryKey ? "PRIMARY KEY " : "UNIQUE ");

            if (includeColumns)
            {
                sw.AppendParensList(constraint.Columns, StringUtils.QualifyName);
            }

            // Options are appended in two calls, with false before the index clause and true after
            // it, so each part lands on its side of USING INDEX.
            ConstraintScripter.AppendConstraintOptions(constraint, sw, false);

            // The index clause is written one indent level deeper, and the level is restored
            // before the closing options.
            sw.Indent++;

            if ((constraint.Index != null) && includeIndexProperties)
            {
                // currLength marks the point before USING INDEX, so the whole clause can be cut
                // off if nothing follows it.
                var currLength = sw.Length;
                sw.Append(" USING INDEX ");
                string name;
                // Name choice: a generated temporary name when scriptInfo asks for one, otherwise
                // the index's own name when a system-named constraint shares it, otherwise the
                // name from the script options.
                if (scriptInfo.UseGeneratedNameForIndex(scriptInfo.GetMappedFQN(parentSchema, constraint.Index.Name)))
                {
                    name = NameGenerator.GenerateTempName();
                }
                else if (constraint.SystemName && constraint.Name == constraint.Index.Name)
                {
                    name = constraint.Index.Name;
                }
                else
                {
                    name = constraintScriptOptions.GetName(constraint.Index);
                }
                // When the constraint name equals the chosen index name, the index is unique and
                // creation is not forced, only index properties follow USING INDEX. If they add
                // nothing after trimming, the writer is cut back to currLength, and the output
                // then has no USING INDEX at all.
                if ((constraint.Name == name) && constraint.Index.Unique && !forceCreateIndex)
                {
                    var index = sw.Length;
                    IndexScripter.GetIndexPropertiesSql(sw, constraint.Index, true, includeStorage, scriptInfo);
                    sw.TrimEnd();
                    if (sw.Length <= index)
                    {
                        sw.Length = currLength;
                    }
                }
                else
                {
                    // In every other case, the full index definition from
                    // IndexScripter.GetCreationSql, using the chosen name, goes inside
                    // parentheses.
                    sw.Append('(');
                    IndexScripter.GetCreationSql(sw, scriptInfo.GetMappedFQN(parentSchema, parentName), parentSchema, name, constraint.Index, true, includeStorage, scriptInfo);
                    sw.Append(')');
                }
            }

            // A dependency index is referred to by its mapped qualified name instead of being
            // defined here.
            if ((constraint.DependencyIndexName != null) && includeIndexProperties)
            {
                sw.Append(" USING INDEX ");
                sw.Append(scriptInfo.GetMappedFQN(constraint.DependencyIndexSchema, constraint.DependencyIndexName));
            }

            sw.Indent--;
            ConstraintScripter.AppendConstraintOptions(constraint, sw, true);
        }
        
        #endregion
    }
}
