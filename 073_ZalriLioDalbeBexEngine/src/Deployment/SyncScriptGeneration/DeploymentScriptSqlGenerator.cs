/*
 * Renders deployment-script statement objects as T-SQL text, one SqlFor overload per statement
 * type, and implements ISqlGenerator so statements can dispatch back into it through Accept, as
 * the try/catch overload does for its nested statements. Most overloads build a bare statement
 * string, resolve the statement's own options against the generator-wide Options through
 * GetOptions, and hand both to an ExistenceChecker method together with the model object. Others
 * delegate to dedicated generator classes or to the model objects' own GetSql methods. The only
 * state is two readonly fields set at construction, the options and a target feature checker, and
 * no overload changes them.
 */
using System;
using System.Collections.Generic;
using System.Data.SqlTypes;
using System.Linq;
using System.Text;
using ZalriLio.DalbeBex.Engine.Deployment.SyncScriptGeneration.SqlGenerators;
using ZalriLio.DalbeBex.Engine.Deployment.SyncScriptGeneration.SqlGenerators.FullText;
using ZalriLio.DalbeBex.Engine.Deployment.SyncScriptGeneration.SqlScriptStatements;
using ZalriLio.DalbeBex.Engine.Deployment.SyncScriptGeneration.SqlScriptStatements.ErrorHandlingStatements;
using ZalriLio.DalbeBex.Engine.Deployment.SyncScriptGeneration.SqlScriptStatements.FullText;
using ZalriLio.DalbeBex.Engine.Deployment.SyncScriptGeneration.SqlScriptStatements.SecurityPolicies;
using ZalriLio.DalbeBex.Engine.Deployment.SyncScriptGeneration.SqlScriptStatements.SessionControlStatements;
using ZalriLio.DalbeBex.Engine.Model;
using ZalriLio.DalbeBex.Engine.Model.DatabaseObjects;
using ZalriLio.DalbeBex.Engine.Model.DatabaseObjects.Programmability.Assemblies;
using ZalriLio.DalbeBex.Engine.Model.DatabaseObjects.Security;
using ZalriLio.DalbeBex.Engine.Model.DatabaseObjects.Security.SecurityPolicies;
using ZalriLio.DalbeBex.Engine.Model.DatabaseObjects.TablesViews;
using ZalriLio.DalbeBex.Engine.Model.DatabaseObjects.TablesViews.Enums;
using ZalriLio.DalbeBex.Engine.Model.SqlServerVersioning;
using AssemblySqlGenerator = ZalriLio.DalbeBex.Engine.Model.DatabaseObjects.Programmability.Assemblies.AssemblySqlGenerator;

namespace ZalriLio.DalbeBex.Engine.Deployment.SyncScriptGeneration
{
    /// <summary>
    /// Keeps no state of its own beyond the two readonly fields. Each SqlFor reads its statement
    /// and those fields and returns a string, so calls can come in any order and one instance can
    /// render every statement of a script.
    /// </summary>
    internal class DeploymentScriptSqlGenerator : ISqlGenerator
    {
        /// <summary>
        /// Deployment-wide options, returned by GetOptions whenever a statement's own Options is
        /// null; internal, so other engine types can read it.
        /// </summary>
        internal readonly ZalriLio.DalbeBex.Engine.Options Options;

        /// <summary>
        /// Describes the target server. It is passed to the function, trigger, index, column, type,
        /// table and system-versioning SQL builders, so their output can vary with the target.
        /// </summary>
        readonly IFeatureChecker m_TargetFeatures;

        /// <summary>
        /// Stores both arguments as given, with no null check.
        /// </summary>
        public DeploymentScriptSqlGenerator(ZalriLio.DalbeBex.Engine.Options options, IFeatureChecker targetFeatures)
        {
            Options = options;
            m_TargetFeatures = targetFeatures;
        }

        #region SQL Generation for script statements

        /// <summary>
        /// The bare DROP TABLE uses the statement's TableName, while the existence test is keyed on
        /// its Table object; the statement supplies the two separately.
        /// </summary>
        public string SqlFor(DropTableStatement dropTable)
        {
            var sql = "DROP TABLE " + dropTable.TableName;
            return ExistenceChecker.AddDropTestIfNeeded(dropTable.Table, sql, GetOptions(dropTable.Options));
        }

        /// <summary>
        /// Same text as the checked variant, but it does not pass through ExistenceChecker, so the
        /// statement's options have no effect on it.
        /// </summary>
        public string SqlFor(DropTableWithoutExistenceCheckStatement dropTable)
        {
            return "DROP TABLE " + dropTable.TableName;
        }

        /// <summary>
        /// Builds one INSERT ... SELECT and chooses, for each field transfer, how the source column
        /// is expressed. Example: transfers a-&gt;a with no cast and b-&gt;b with an explicit cast
        /// to int give INSERT INTO T(a, b) SELECT a, CAST(b AS int) FROM S, with the real names
        /// taken from PseudoNameOrQualifiedName.
        /// </summary>
        public string SqlFor(InsertIntoTableStatement insertIntoTable)
        {
            var toFields = new List<string>();
            var fromFields = new List<string>();

            foreach (var fieldTransfer in insertIntoTable.FieldTransfers)
            {
                var toField = fieldTransfer.InsertIntoField;
                var fromField = fieldTransfer.SelectFromField;

                // The target column is added before any branching, so exactly one branch below
                // must add the matching source expression. Every pass of the loop adds one entry
                // to each list, which keeps the two lists aligned by position.
                toFields.Add(toField.PseudoNameOrQualifiedName);

                // The first matching case wins. An implicit conversion whose target should be
                // defaulted wraps the source in ISNULL with the target column's DefaultText, so
                // NULL source values take the default, e.g. ISNULL(src, <DefaultText>).
                if (fieldTransfer.CastType == CastType.Implicit && fieldTransfer.ShouldBeDefaulted)
                {
                    fromFields.Add("ISNULL(" + fromField.PseudoNameOrQualifiedName + ", " + toField.DefaultText + ")");
                    continue;
                }

                // Explicit conversions and conversions that carry a warning get a CAST to the
                // target's data type, rendered with the resolved options. Targets whose SqlType is
                // Other skip the cast and fall through to the checks below.
                if ((fieldTransfer.CastType == CastType.Explicit || fieldTransfer.CastType == CastType.ImplicitWithWarning) &&
                    toField.SqlType != SqlType.Other)
                {
                    string sql = "CAST(" + fromField.PseudoNameOrQualifiedName + " AS " + toField.GetDataTypeSql(GetOptions(insertIntoTable.Options)) + ")";

                    // COLLATE is added only when the collations differ, the target collation is
                    // non-empty and the IgnoreCollations option is not fully enabled; otherwise
                    // the cast is emitted alone.
                    if (toField.Collation != fromField.Collation &&
                        toField.SqlType != SqlType.Other &&
                        toField.Collation.Length != 0 &&
                        !GetOptions(insertIntoTable.Options).AreAllEnabled(ZalriLio.DalbeBex.Engine.Options.IgnoreCollations))
                    {
                        sql += " COLLATE " + toField.Collation;
                    }

                    fromFields.Add(sql);
                    continue;
                }

                // For a target marked GraphIdComputed, JSON_MODIFY sets the '$.table' property
                // inside the source value to NameToInsertIntoTable before the value is inserted.
                if (toField.GraphType == GraphType.GraphIdComputed)
                {
                    string sql = string.Format("JSON_MODIFY({0},'$.table','{1}')",
                                               fromField.PseudoNameOrQualifiedName, insertIntoTable.NameToInsertIntoTable);
                    fromFields.Add(sql);
                    continue;
                }

                // Default case: the source column is copied as is, and the server converts it
                // implicitly if needed.
                fromFields.Add(fromField.PseudoNameOrQualifiedName);
            }

            // Both lists are comma-joined in FieldTransfers order. InsertIntoTable and
            // SelectFromTable are inserted verbatim, so they must already be quoted names.
            return string.Format("INSERT INTO {0}({1}) SELECT {2} FROM {3}",
                                 insertIntoTable.InsertIntoTable,
                                 String.Join(", ", toFields.ToArray()),
                                 String.Join(", ", fromFields.ToArray()),
                                 insertIntoTable.SelectFromTable);
        }

        /// <summary>
        /// Disabling needs no options. Enabling appends the text from GetSystemVersioningOptions
        /// directly after ON with no separator, so that text must bring its own leading
        /// punctuation; an empty string gives plain SYSTEM_VERSIONING = ON.
        /// </summary>
        public string SqlFor(AlterTableSetSystemVersioningStatement statement)
        {
            if (!statement.Enable)
            {
                return String.Format("ALTER TABLE {0} SET (SYSTEM_VERSIONING = OFF)", statement.Table.FullyQualifiedName);
            }

            // The target feature checker is passed in so the versioning options text can depend on
            // the target server.
            var options = statement.Table.GetSystemVersioningOptions(m_TargetFeatures, true);

            return String.Format("ALTER TABLE {0} SET (SYSTEM_VERSIONING = ON{1})", statement.Table.FullyQualifiedName, options);
        }

        /// <summary>
        /// StartColumn and EndColumn are inserted unquoted, start first and end second, the order
        /// PERIOD FOR SYSTEM_TIME expects.
        /// </summary>
        public string SqlFor(AlterTableAddPeriodForSystemTimeStatement statement)
        {
            return string.Format("ALTER TABLE {0} ADD PERIOD FOR SYSTEM_TIME ({1}, {2})",
                                 statement.TableName,
                                 statement.StartColumn,
                                 statement.EndColumn);
        }

        /// <summary>
        /// A table has at most one system-time period, so dropping it needs no column names.
        /// </summary>
        public string SqlFor(AlterTableDropPeriodForSystemTimeStatement statement)
        {
            return string.Format("ALTER TABLE {0} DROP PERIOD FOR SYSTEM_TIME",
                                 statement.TableName);
        }

        /// <summary>
        /// Placed after a batch. If that batch raised an error, NOEXEC makes the server compile but
        /// not run every later batch until the cleanup text turns it off again.
        /// </summary>
        public string SqlFor(ErrorHandlingSetNoExecStatement errorHandlingSetNoExec)
        {
            return "IF @@ERROR <> 0 SET NOEXEC ON";
        }

        public string SqlFor(ErrorHandlingCleanupStatement errorHandlingCleanup)
        {
            return
                "DECLARE @Success AS BIT\r\n" +
                "SET @Success = 1\r\n" +
                "SET NOEXEC OFF\r\n" +
                "IF (@Success = 1) PRINT 'The database update succeeded'\r\n" +
                "ELSE BEGIN\r\n" +
                "\tIF @@TRANCOUNT > 0 ROLLBACK TRANSACTION\r\n" +
                "\tPRINT 'The database update failed'\r\n" +
                "END";
        }

        /// <summary>
        /// FULLSCAN reads every row instead of sampling. NORECOMPUTE turns off automatic updates
        /// for the statistics it rebuilds.
        /// </summary>
        public string SqlFor(UpdateStatisticsStatement updateStatistics)
        {
            return "UPDATE STATISTICS " + updateStatistics.TableName + " WITH FULLSCAN, NORECOMPUTE";
        }

        /// <summary>
        /// The existence test is keyed on the Assembly object, and the drop names it by
        /// FullyQualifiedName.
        /// </summary>
        public string SqlFor(DropAssemblyStatement dropAssemblyStatement)
        {
            return ExistenceChecker.AddDropTestIfNeeded(dropAssemblyStatement.Assembly,
                                                        "DROP ASSEMBLY " +
                                                        dropAssemblyStatement.Assembly.FullyQualifiedName,
                                                        GetOptions(dropAssemblyStatement.Options));
        }

        /// <summary>
        /// The view's own GetSql produces the CREATE text from the resolved options and the
        /// target-encrypted flag; the same resolved options then drive the create test.
        /// </summary>
        public string SqlFor(CreateViewStatement createView)
        {
            return ExistenceChecker.AddCreateTestIfNeeded(
                createView.View,
                createView.View.GetSql(
                    GetOptions(createView.Options),
                    createView.TargetIsEncrypted
                    ),
                GetOptions(createView.Options));
        }

        /// <summary>
        /// DropViewSqlGenerator produces all of the text, including any existence test.
        /// </summary>
        public string SqlFor(DropViewStatement dropView)
        {
            return new DropViewSqlGenerator(dropView, GetOptions(dropView.Options)).GetSql();
        }

        /// <summary>
        /// Builds a schema-transfer template whose {0} is the new owner and whose {1} is a name
        /// made from the old owner and the new name, so at run time the object must already carry
        /// its new name in its old schema. The template goes through AddRenameTestIfNeeded before
        /// string.Format. The returned text must therefore keep both placeholders and contain no
        /// other unescaped braces, or Format misplaces values or throws FormatException.
        /// </summary>
        public string SqlFor(ChangeOwnerStatement changeOwner)
        {
            // Example: old owner dbo, new name Orders and new owner sales give ALTER SCHEMA
            // [sales] TRANSFER followed by the name built from dbo and Orders.
            var fullyQualifiedName = Utils.BuildFullyQualifiedName(changeOwner.OldDatabaseObject.Owner, changeOwner.NewDatabaseObject.Name);
            return string.Format(ExistenceChecker.AddRenameTestIfNeeded(changeOwner.OldDatabaseObject,
                                                                        changeOwner.NewDatabaseObject,
                                                                        "ALTER SCHEMA [{0}] TRANSFER {1}",
                                                                        GetOptions(changeOwner.Options),
                                                                        fullyQualifiedName ), changeOwner.NewDatabaseObject.Owner, fullyQualifiedName);
        }

        /// <summary>
        /// Renders sp_rename with both names as SQL string literals and the object-type word from
        /// ObjectTypeHelper; ParentName is also forwarded to the rename test.
        /// </summary>
        public string SqlFor(RenameStatement rename)
        {
            string oldName = rename.OldDatabaseObject.FullyQualifiedName;
            // Child objects get their parent as a prefix: ParentName [dbo].[T] and old name C give
            // [dbo].[T].[C] before quoting.
            if (rename.ParentName != null) oldName = rename.ParentName + ".[" + oldName + "]";
            return ExistenceChecker.AddRenameTestIfNeeded(rename.OldDatabaseObject, rename.NewDatabaseObject,
                                                          string.Format("EXEC sp_rename {0}, {1}, N'{2}'",
                                                                        SqlScriptsHelper.SQLString(oldName),
                                                                        SqlScriptsHelper.SQLString(rename.NewDatabaseObject.Name),
                                                                        ObjectTypeHelper.GetRenameObjectType(rename.OldDatabaseObject.ObjectType)),
                                                          GetOptions(rename.Options), rename.ParentName);
        }

        /// <summary>
        /// Uses the statement's raw OldName and NewName rather than the model object's names; only
        /// the rename type still comes from OldDatabaseObject.
        /// </summary>
        public string SqlFor(RenameWithoutExistenceCheckStatement renameWithoutExistenceCheck)
        {
            return string.Format("EXEC sp_rename {0}, {1}, N'{2}'",
                                 SqlScriptsHelper.SQLString(renameWithoutExistenceCheck.OldName),
                                 SqlScriptsHelper.SQLString(renameWithoutExistenceCheck.NewName),
                                 ObjectTypeHelper.GetRenameObjectType(renameWithoutExistenceCheck.OldDatabaseObject.ObjectType));
        }

        /// <summary>
        /// The view name is embedded in an N'...' literal, so its single quotes are doubled, e.g.
        /// [dbo].[O'Brien] becomes [dbo].[O''Brien]. The drop-test helper is reused here, keyed on
        /// the view.
        /// </summary>
        public string SqlFor(RefreshViewStatement refreshView)
        {
            return ExistenceChecker.AddDropTestIfNeeded(refreshView.View,
                                                        string.Format("EXEC sp_refreshview N'{0}'",
                                                                      refreshView.View.FullyQualifiedName.Replace("'", "''")),
                                                        GetOptions(refreshView.Options));
        }

        /// <summary>
        /// The view SQL is requested with true as the third argument and then passed through
        /// ChangeCreateToAlter, so the CREATE keyword is rewritten to ALTER before the alter test
        /// is applied.
        /// </summary>
        public string SqlFor(AlterViewStatement alterView)
        {
            var options = GetOptions(alterView.Options);
            var createSql = alterView.View.GetSql(options, alterView.TargetIsEncrypted, true);
            return ExistenceChecker.AddAlterTestIfNeeded(alterView.View, SqlScriptAdjuster.ChangeCreateToAlter(createSql), options);
        }

        /// <summary>
        /// The procedure text comes from the model with the resolved options only; the alter
        /// overload below also passes the encryption flag.
        /// </summary>
        public string SqlFor(CreateStoredProcedureStatement createStoredProcedure)
        {
            var options = GetOptions(createStoredProcedure.Options);
            string sql = createStoredProcedure.StoredProcedure.GetSql(options);
            return ExistenceChecker.AddCreateTestIfNeeded(createStoredProcedure.StoredProcedure, sql, options);
        }

        /// <summary>
        /// Unlike the view overload, the procedure's GetSql output goes to the alter test with no
        /// ChangeCreateToAlter step.
        /// </summary>
        public string SqlFor(AlterStoredProcedureStatement alterStoredProcedure)
        {
            var options = GetOptions(alterStoredProcedure.Options);
            string sql = alterStoredProcedure.StoredProcedure.GetSql(options, alterStoredProcedure.TargetIsEncrypted, true);
            return ExistenceChecker.AddAlterTestIfNeeded(alterStoredProcedure.StoredProcedure, sql, options);
        }

        /// <summary>
        /// Passes false as the third argument and the target feature checker, so the CREATE text
        /// can vary with the target server.
        /// </summary>
        public string SqlFor(CreateFunctionStatement createFunction)
        {
            var options = GetOptions(createFunction.Options);
            string sql = createFunction.Function.GetSql(options, createFunction.TargetIsEncrypted, false, m_TargetFeatures);
            return ExistenceChecker.AddCreateTestIfNeeded(createFunction.Function, sql, options);
        }

        /// <summary>
        /// Unlike the other alter overloads, the statement itself builds the SQL from the features
        /// and options; the alter test is keyed on its Function.
        /// </summary>
        public string SqlFor(AlterFunctionStatement alterFunction)
        {
            var options = GetOptions(alterFunction.Options);
            string sql = alterFunction.GetSql(m_TargetFeatures, options);
            return ExistenceChecker.AddAlterTestIfNeeded(alterFunction.Function, sql, options);
        }

        /// <summary>
        /// ReferencedName is written verbatim after FOR, so it must already be a quoted object
        /// name.
        /// </summary>
        public string SqlFor(CreateSynonymStatement createSynonym)
        {
            return ExistenceChecker.AddCreateTestIfNeeded(createSynonym.Synonym,
                                                          "CREATE SYNONYM " + createSynonym.Synonym.FullyQualifiedName +
                                                          " FOR " + createSynonym.Synonym.ReferencedName,
                                                          GetOptions(createSynonym.Options));
        }

        /// <summary>
        /// The trigger text is created through an optional text adjustment before the create test
        /// is applied.
        /// </summary>
        public string SqlFor(CreateTriggerStatement createTrigger)
        {
            var trigger = createTrigger.Trigger;
            var options = GetOptions(createTrigger.Options);

            // f starts as the identity function. Invoking a multicast Func calls each delegate
            // with the same input and returns only the last result. Here that result is
            // RemoveWithAppendFromTrigger's output when the delegate was added, and the raw SQL
            // otherwise. A third transform added with += would not see the second one's output.
            Func<string, string> f = s => s;

            if (m_TargetFeatures.RequiresWithAppendToBeRemovedFromTriggers)
            {
                f += SqlScriptAdjuster.RemoveWithAppendFromTrigger;
            }

            // The trigger's GetSql receives the encryption flag, and the adjusted text, not the
            // raw one, goes to the create test.
            var sql = f(trigger.GetSql(options, createTrigger.TargetIsEncrypted));

            return ExistenceChecker.AddCreateTestIfNeeded(trigger, sql, options);
        }

        /// <summary>
        /// Only the trigger name is escaped for its N'...' literal. Order and StatementType go in
        /// by their string form, and the final null leaves the namespace argument unset.
        /// </summary>
        public string SqlFor(SetTriggerOrderStatement setTriggerOrder )
        {
            return string.Format("EXEC sp_settriggerorder N'{0}', '{1}', '{2}', null", setTriggerOrder.Trigger.FullyQualifiedName.Replace("'", "''"), setTriggerOrder.Order, setTriggerOrder.StatementType); 
        }

        /// <summary>
        /// Names the owning object through Trigger.Parent, so the trigger must have a parent.
        /// </summary>
        public string SqlFor(DisableTriggerStatement disableTrigger )
        {
            return string.Format("DISABLE TRIGGER {0} ON {1}", disableTrigger.Trigger.FullyQualifiedName, disableTrigger.Trigger.Parent.FullyQualifiedName); 
        }

        /// <summary>
        /// The DDL trigger text comes from the model with the encryption flag and is wrapped in the
        /// create test.
        /// </summary>
        public string SqlFor(CreateDdlTriggerStatement createDdlTrigger)
        {
            var options = GetOptions(createDdlTrigger.Options);
            var returnValue = createDdlTrigger.DdlTrigger.GetSql(options, createDdlTrigger.TargetIsEncrypted);
            return ExistenceChecker.AddCreateTestIfNeeded(createDdlTrigger.DdlTrigger, returnValue, options);
        }

        /// <summary>
        /// Same as the create overload, but with true as the third GetSql argument and the alter
        /// test in place of the create test.
        /// </summary>
        public string SqlFor(AlterDdlTriggerStatement alterDdlTrigger)
        {
            var options = GetOptions(alterDdlTrigger.Options);
            var sql = alterDdlTrigger.DdlTrigger.GetSql(options, alterDdlTrigger.TargetIsEncrypted, true);
            return ExistenceChecker.AddAlterTestIfNeeded(alterDdlTrigger.DdlTrigger, sql, options);
        }

        /// <summary>
        /// Field.GetSQL renders the column definition from the resolved options, false, the target
        /// features and TargetNullability. The result ends with CRLF and gets no existence test.
        /// </summary>
        public string SqlFor(AlterTableAlterColumnStatement alterTableAlterColumnStatement)
        {
            string alterCommandSql = string.Format("ALTER TABLE {0} ALTER COLUMN {1}\r\n", alterTableAlterColumnStatement.Field.Table.FullyQualifiedName,
                              alterTableAlterColumnStatement.Field.GetSQL(GetOptions(alterTableAlterColumnStatement.Options), false, m_TargetFeatures, alterTableAlterColumnStatement.TargetNullability));

            return alterCommandSql;
        }

        /// <summary>
        /// Database-scoped DDL triggers belong to no schema, so the drop uses QualifiedName rather
        /// than a fully qualified name, followed by ON DATABASE.
        /// </summary>
        public string SqlFor(DropDdlTriggerStatement statement)
        {
            // Per-step options on this statement win over the deployment-wide Options.
            return ExistenceChecker.AddDropTestIfNeeded(statement.DdlTrigger, "DROP TRIGGER " + statement.DdlTrigger.QualifiedName + " ON DATABASE",
                                                        GetOptions(statement.Options));
        }

        /// <summary>
        /// DataCompressionHelper produces the compression clause with its named arguments
        /// outputNone and includeWith set. The clause follows a bare newline after REBUILD
        /// PARTITION = ALL.
        /// </summary>
        public string SqlFor(AlterTableRebuildPartitionStatement alterTableRebuildPartition)
        {
            var options = GetOptions(alterTableRebuildPartition.Options);
            return string.Format("ALTER TABLE {0} REBUILD PARTITION = ALL\n{1}",
                                 alterTableRebuildPartition.TableName,
                                 DataCompressionHelper.GetDataCompressionSql(alterTableRebuildPartition.IsPartitioned,
                                                                             alterTableRebuildPartition.DataCompressionPartitions,
                                                                             options,
                                                                             outputNone : true, includeWith : true));
        }

        /// <summary>
        /// The literal CREATE prefix is added here to the index's GetSQL text. The parent name and
        /// the temporary constraint prefix are passed through unchanged.
        /// </summary>
        public string SqlFor(CreateIndexStatement createIndex)
        {
            var index = createIndex.Index;
            var options = GetOptions(createIndex.Options);

            return ExistenceChecker.AddCreateTestIfNeeded(index, "CREATE " + index.GetSQL(options, true, createIndex.ParentName, m_TargetFeatures, createIndex.TemporaryConstraintPrefix), options);
        }

        /// <summary>
        /// A true FutureOnly appends futureonly as a third argument; otherwise the call has two
        /// arguments.
        /// </summary>
        public string SqlFor(BindDefaultStatement bindDefault)
        {
            return string.Format("EXEC sp_bindefault N'{0}', N'{1}'{2}",
                                 bindDefault.DefaultName,
                                 bindDefault.ObjectName,
                                 bindDefault.FutureOnly ? ", futureonly" : "");
        }

        /// <summary>
        /// The table name is used as given, followed by ON or OFF from IdentityInsertEnabled.
        /// </summary>
        public string SqlFor(SetIdentityInsertStatement setIdentityInsert)
        {
            return string.Format("SET IDENTITY_INSERT {0} {1}", setIdentityInsert.TableFullyQualifiedName, setIdentityInsert.IdentityInsertEnabled ? "ON" : "OFF");
        }

        /// <summary>
        /// Uses the DROP INDEX ... ON ... form, naming the index by QualifiedName and its parent by
        /// FullyQualifiedName.
        /// </summary>
        public string SqlFor(DropIndexStatement dropIndex)
        {
            var options = GetOptions(dropIndex.Options);

            var indexName = dropIndex.Index.QualifiedName;
            var objectName = dropIndex.Index.Parent.FullyQualifiedName;

            var sql = "DROP INDEX " + indexName + " ON " + objectName;

            return ExistenceChecker.AddDropTestIfNeeded(dropIndex.Index, sql, options);
        }

        /// <summary>
        /// Delegates to a dedicated generator, which also receives the target features.
        /// </summary>
        public string SqlFor(AlterTableAddUniqueConstraintStatement alterTableAddUniqueConstraint)
        {
            return new AlterTableAddUniqueConstraintSqlGenerator(alterTableAddUniqueConstraint, GetOptions(alterTableAddUniqueConstraint.Options)).GetSql(m_TargetFeatures);
        }

        /// <summary>
        /// Delegates the whole constraint drop to its generator class, given the resolved options.
        /// </summary>
        public string SqlFor(AlterTableDropConstraintStatement alterTableDropConstraint)
        {
            return new AlterTableDropConstraintSqlGenerator(alterTableDropConstraint, GetOptions(alterTableDropConstraint.Options)).GetSql();
        }

        /// <summary>
        /// Only the leading ALTER TABLE keyword passes through the create test. The table name, the
        /// optional WITH NOCHECK and the ADD clause are appended to whatever the checker returns,
        /// so its result must end where the statement can continue. NoCheck adds the key without
        /// validating existing rows.
        /// </summary>
        public string SqlFor(AlterTableAddForeignKeyStatement alterTableAddForeignKey)
        {
            var options = GetOptions(alterTableAddForeignKey.Options);

            var fk = alterTableAddForeignKey.ForeignKey;
            var tableName = alterTableAddForeignKey.TableName;

            var sb = new StringBuilder();
            sb.Append(ExistenceChecker.AddCreateTestIfNeeded(fk, "ALTER TABLE ", options ));
            sb.Append(tableName);
            if (fk.NoCheck)
            {
                sb.Append(" WITH NOCHECK ");
            }

            sb.Append(" ADD ");
            // The key's GetSQL is called with true as its second argument, and the trailing CRLF
            // ends the statement.
            sb.Append(fk.GetSQL(options, true));
            sb.Append("\r\n");

            return sb.ToString();
        }

        /// <summary>
        /// The OBJECT_ID guard lets the script run on servers without
        /// sys.sp_db_selective_xml_index; where the procedure exists, it is called with NULL and
        /// 'on'.
        /// </summary>
        public string SqlFor(SqlScriptStatements.EnableSelectiveXmlIndexesStatement enableSelectiveXmlIndexesStatement)
        {
            return @"IF OBJECT_ID('[sys].[sp_db_selective_xml_index]') IS NOT NULL EXEC sys.sp_db_selective_xml_index NULL, 'on'";
        }

        /// <summary>
        /// Full-text index and catalog work is delegated to generator classes in the FullText
        /// namespace, most of them given the resolved options.
        /// </summary>
        public string SqlFor(CreateFullTextIndexStatement fullTextIndex)
        {
            return
                new CreateFullTextIndexSqlGenerator(fullTextIndex, GetOptions(fullTextIndex.Options)).
                    GetSql();
        }

        public string SqlFor(CreateFullTextCatalogStatement fullTextCatalog)
        {
            return
                new CreateFullTextCatalogSqlGenerator(
                    fullTextCatalog, GetOptions(fullTextCatalog.Options)).GetSql();
        }

        public string SqlFor(DropFullTextCatalogStatement fullTextCatalog)
        {
            var options = GetOptions(fullTextCatalog.Options);
            return new DropFullTextCatalogSqlGenerator(fullTextCatalog, options).GetSql();
        }

        public string SqlFor(AlterFullTextCatalogSetIsAccentSensitiveStatement fullTextCatalog)
        {
            return new AlterFullTextCatalogIsAccentSensitiveSqlGenerator(fullTextCatalog, GetOptions(fullTextCatalog.Options)).GetSql();
        }

        public string SqlFor(AlterFullTextCatalogSetIsDefaultStatement fullTextCatalog)
        {
            return new AlterFullTextCatalogSetIsDefaultSqlGenerator(fullTextCatalog, GetOptions(fullTextCatalog.Options)).GetSql();
        }

        public string SqlFor(AlterFullTextIndexAddColumnStatement fullTextIndexColumn)
        {
            return new AlterFullTextIndexAddColumnSqlGenerator(fullTextIndexColumn, GetOptions(fullTextIndexColumn.Options)).GetSql();
        }

        /// <summary>
        /// Built inline, with no existence test; the statement's options play no part.
        /// </summary>
        public string SqlFor(AlterFullTextIndexEnableStatement enableFullTextIndex)
        {
            return string.Format("ALTER FULLTEXT INDEX ON {0} ENABLE", enableFullTextIndex.TableName);
        }

        /// <summary>
        /// The change-tracking and stoplist generators take only the statement, so per-statement
        /// options have no effect on them.
        /// </summary>
        public string SqlFor(AlterFullTextIndexSetChangeTrackingStatement fullTextIndex)
        {
            return new AlterFullTextIndexSetChangeTrackingSqlGenerator(fullTextIndex).GetSql();
        }

        public string SqlFor(AlterFullTextIndexSetStoplistStatement fullTextIndex)
        {
            return
                new AlterFullTextIndexSetStoplistSqlGenerator(fullTextIndex).GetSql();
        }

        public string SqlFor(DropFullTextIndexStatement fullTextIndex)
        {
            return new DropFullTextIndexSqlGenerator(fullTextIndex, GetOptions(fullTextIndex.Options)).GetSql();
        }

        public string SqlFor(AlterFullTextIndexDropColumnStatement fullTextIndex)
        {
            return new AlterFullTextIndexDropColumnSqlGenerator(fullTextIndex, GetOptions(fullTextIndex.Options)).GetSql();
        }

        /// <summary>
        /// Queue.BuildQueueName produces the queue name from both the service's Queue and its
        /// QueueNameFromDeserialization.
        /// </summary>
        public string SqlFor(AlterServiceStatement statement)
        {
            string queueName = Queue.BuildQueueName(statement.Service.Queue,
                                                    statement.Service.QueueNameFromDeserialization);

            string sql = string.Format("ALTER SERVICE {0} ON QUEUE {1}", statement.Service.FullyQualifiedName,
                                       queueName);
            return sql;
        }

        /// <summary>
        /// Utils.EncloseInSquareBrackets wraps the user's FullyQualifiedName before the drop test
        /// is applied.
        /// </summary>
        public string SqlFor(DropUserStatement statement)
        {
            return
                ExistenceChecker.AddDropTestIfNeeded(statement.User,
                                                     string.Format("DROP USER {0}", Utils.EncloseInSquareBrackets(statement.User.FullyQualifiedName)),
                                                     GetOptions(statement.Options));
        }

        /// <summary>
        /// AssemblySqlGenerator resolves through the using alias to the type in
        /// Programmability.Assemblies. Its core assembly text is wrapped in the create test.
        /// </summary>
        public string SqlFor(CreateAssemblyStatement statement)
        {
            var sqlCoreAssembly = new AssemblySqlGenerator(statement.Assembly).GetSqlCoreAssembly();
            return ExistenceChecker.AddCreateTestIfNeeded(statement.Assembly,
                                                          sqlCoreAssembly, GetOptions(statement.Options));
        }

        /// <summary>
        /// A null Owner falls back to dbo. Example: a class type that renders as SCHEMA, name
        /// [Sales] and no owner give ALTER AUTHORIZATION ON SCHEMA::[Sales] TO [dbo]. No existence
        /// test is added.
        /// </summary>
        public string SqlFor(AlterAuthorizationStatement statement)
        {
            var owner = statement.Entity.Owner ?? "dbo";

            var sql = string.Format("ALTER AUTHORIZATION ON {0}::{1} TO {2}",
                                    statement.Entity.AlterAuthorizationClassType,
                                    statement.Entity.QualifiedName,
                                    Utils.EncloseInSquareBrackets(owner));
            return sql;
        }

        /// <summary>
        /// The key's GetSQL gets the table name as its parent, plus the temporary prefix, and its
        /// text follows ALTER TABLE name ADD. The create test is keyed on the Index object.
        /// </summary>
        public string SqlFor(AlterTableAddPrimaryKeyStatement alterTableAddPrimaryKeyStatement)
        {
            var options = GetOptions(alterTableAddPrimaryKeyStatement.Options);
            var temporaryPrefix = alterTableAddPrimaryKeyStatement.TemporaryConstraintPrefix;
            var tableName = alterTableAddPrimaryKeyStatement.TableName;
            var primaryKey = alterTableAddPrimaryKeyStatement.Index;

            var constraintSql = primaryKey.GetSQL(options, true, tableName, m_TargetFeatures, temporaryPrefix);
            var alterStatement = string.Format("ALTER TABLE {0} ADD {1}", tableName, constraintSql);
            return ExistenceChecker.AddCreateTestIfNeeded(primaryKey, alterStatement, options);
        }

        /// <summary>
        /// Removing a member is wrapped in a drop test keyed on the role, while adding a member
        /// below is emitted bare. Both names become SQL string literals through
        /// SqlScriptsHelper.SQLString.
        /// </summary>
        public string SqlFor(DropRoleMemberStatement dropRoleMemberStatement)
        {
            var role = dropRoleMemberStatement.Role;
            var roleName = dropRoleMemberStatement.RoleName;
            var memberName = dropRoleMemberStatement.MemberName;

            var sql = string.Format("EXEC sp_droprolemember {0}, {1}",
                                    SqlScriptsHelper.SQLString(roleName),
                                    SqlScriptsHelper.SQLString(memberName));
            return ExistenceChecker.AddDropTestIfNeeded(role, sql, GetOptions(dropRoleMemberStatement.Options));
        }

        public string SqlFor(AddRoleMemberStatement addRoleMemberStatement)
        {
            var roleName = addRoleMemberStatement.RoleName;
            var memberName = addRoleMemberStatement.MemberName;

            var sql = string.Format("EXEC sp_addrolemember {0}, {1}",
                                    SqlScriptsHelper.SQLString(roleName),
                                    SqlScriptsHelper.SQLString(memberName));
            return sql;
        }

        /// <summary>
        /// IsAppRole chooses DROP APPLICATION ROLE over DROP ROLE; the name is bracketed either
        /// way.
        /// </summary>
        public string SqlFor(DropRoleStatement dropRoleStatement)
        {
            var role = dropRoleStatement.Role;
            var roleName = dropRoleStatement.RoleName;
            var isAppRole = dropRoleStatement.IsAppRole;

            var quotedRoleName = Utils.EncloseInSquareBrackets(roleName);
            var sql = isAppRole
                          ? string.Format("DROP APPLICATION ROLE {0}", quotedRoleName)
                          : string.Format("DROP ROLE {0}", quotedRoleName);
            var options = GetOptions(dropRoleStatement.Options);
            return ExistenceChecker.AddDropTestIfNeeded(role, sql, options);
        }

        /// <summary>
        /// The table comes from the field's own Table, so the field must be attached to one; the
        /// drop test is keyed on the field.
        /// </summary>
        public string SqlFor(AlterTableDropColumnStatement columnDrop)
        {
            var col = columnDrop.Field;
            var sql = "ALTER TABLE " + col.Table.FullyQualifiedName + " DROP COLUMN " + col.QualifiedName;
            return ExistenceChecker.AddDropTestIfNeeded(col, sql, GetOptions(columnDrop.Options));
        }

        /// <summary>
        /// SqlScriptsHelper.SQLString renders the message as a SQL string literal.
        /// </summary>
        public string SqlFor(PrintStatement printStatement)
        {
            return "PRINT " + SqlScriptsHelper.SQLString(printStatement.Message);
        }

        /// <summary>
        /// Forwards every header field, including the statement's Now, so the header time comes
        /// from the statement and not from the moment of rendering.
        /// </summary>
        public string SqlFor(CommentHeader commentHeader)
        {
            return DeploymentScriptSectionsBuilder.GetCommentHeader(commentHeader.SourceServerName,
                                                               commentHeader.SourceDatabaseName,
                                                               commentHeader.TargetServerName,
                                                               commentHeader.TargetDatabaseName,
                                                               commentHeader.ProductAndVersion,
                                                               commentHeader.SourceIsScriptsFolder,
                                                               commentHeader.TargetIsScriptsFolder, commentHeader.Now);

        }

        /// <summary>
        /// The options are sorted before joining, so the same set gives the same text in whatever
        /// order it was collected. Each option's ToString text is emitted as is, followed by ON or
        /// OFF. Example: options A and B with On false give SET A, B OFF when A sorts first.
        /// </summary>
        public string SqlFor(SqlSetStatement sqlSetStatement)
        {
            return "SET " + string.Join(", ", sqlSetStatement.SqlSetOptions.OrderBy((enumOrder) => enumOrder ).Select(opt => opt.ToString()).ToArray()) + (sqlSetStatement.On ? " ON" : " OFF");
        }

        /// <summary>
        /// The isolation level's string form is inserted verbatim, so it must already read as a
        /// T-SQL isolation level.
        /// </summary>
        public string SqlFor(SetTransactionIsolationLevelStatement setTransactionIsolationLevelStatement)
        {
            var isolLevel = setTransactionIsolationLevelStatement.TransactionIsolationLevel;

            return string.Format("SET TRANSACTION ISOLATION LEVEL {0}", isolLevel);
        }

        /// <summary>
        /// The role text comes from the private helper below, and the create test is keyed on the
        /// role.
        /// </summary>
        public string SqlFor(CreateRoleStatement createRoleStatement)
        {
            var sql = SqlForCreateRoleStatement(createRoleStatement);
            return ExistenceChecker.AddCreateTestIfNeeded(createRoleStatement.Role, sql, GetOptions(createRoleStatement.Options));
        }

        /// <summary>
        /// Produces one of three shapes: an application role, where Owner becomes the
        /// DEFAULT_SCHEMA clause; a database role with AUTHORIZATION when Owner is set; and a bare
        /// CREATE ROLE otherwise.
        /// </summary>
        private string SqlForCreateRoleStatement(CreateRoleStatement createRoleStatement)
        {
            const string password = "p@ssw0rd";

            var isAppRole = createRoleStatement.IsAppRole;
            var roleName = createRoleStatement.RoleName;
            var quotedRoleName = Utils.EncloseInSquareBrackets(roleName);
            var owner = createRoleStatement.Owner;

            if (isAppRole)
            {
                var defaultSchemaClause = owner != null
                                              ? string.Format(", DEFAULT_SCHEMA = {0}", Utils.EncloseInSquareBrackets(owner))
                                              : "";
                return string.Format("CREATE APPLICATION ROLE {0} WITH PASSWORD = '{1}'{2}",
                                     quotedRoleName,
                                     password,
                                     defaultSchemaClause);
            }

            // For ordinary roles the owner goes on its own line, after a CRLF, as AUTHORIZATION.
            if (owner != null)
            {
                return string.Format("CREATE ROLE {0}\r\nAUTHORIZATION {1}",
                                     Utils.EncloseInSquareBrackets(roleName),
                                     Utils.EncloseInSquareBrackets(owner));
            }

            return string.Format("CREATE ROLE {0}",
                                 Utils.EncloseInSquareBrackets(roleName));
        }

        /// <summary>
        /// Emits the policy header, then every predicate joined by a comma and Environment.NewLine,
        /// then the STATE line and an optional NOT FOR REPLICATION line, each ended by AppendLine.
        /// No existence test is applied.
        /// </summary>
        public string SqlFor(CreateSecurityPolicyStatement statement)
        {
            var sb = new StringBuilder();

            sb.AppendLine(string.Format("CREATE SECURITY POLICY {0}", statement.SecurityPolicyName));

            // Each predicate reads ADD <type> PREDICATE <function><arguments>, a newline, then ON
            // <table> and the block operation. Filter predicates get no separator, and block
            // predicates get a space first. Example: block, AfterInsert, [dbo].[fn], ([Id]) and
            // [dbo].[T] give ADD BLOCK PREDICATE [dbo].[fn]([Id]), then ON [dbo].[T] AFTER INSERT.
            var predicates = statement.SecurityPredicates.Select(x =>
                                                                 string.Format(
                                                                     "ADD {0} PREDICATE {1}{2}\nON {3}{4}{5}",
                                                                     SqlFor(x.PredicateType), x.FunctionName, x.Arguments,
                                                                     x.TableName,
                                                                     x.PredicateType == PredicateType.Filter ? "" : " ",
                                                                     SqlFor(x.BlockDmlOperation)));

            sb.AppendLine(string.Join("," + Environment.NewLine, predicates.ToArray()));
            sb.AppendLine(string.Format("WITH (STATE = {0})", statement.State));

            if (statement.NotForReplication)
            {
                sb.AppendLine("NOT FOR REPLICATION");
            }
            return sb.ToString();
        }

        /// <summary>
        /// Only Block maps to BLOCK; every other value becomes FILTER.
        /// </summary>
        private static string SqlFor(PredicateType predicateType)
        {
            return predicateType == PredicateType.Block ? "BLOCK" : "FILTER";
        }

        /// <summary>
        /// Maps the four block operations to their keywords. Any other value yields an empty
        /// string, so a block predicate then ends with a bare space after its table.
        /// </summary>
        private static string SqlFor(BlockDmlOperation blockDmlOperation)
        {
            switch (blockDmlOperation)
            {
                case BlockDmlOperation.AfterInsert:
                    return "AFTER INSERT";
                case BlockDmlOperation.AfterUpdate:
                    return "AFTER UPDATE";
                case BlockDmlOperation.BeforeDelete:
                    return "BEFORE DELETE";
                case BlockDmlOperation.BeforeUpdate:
                    return "BEFORE UPDATE";
                default:
                    return "";
            }
        }

        /// <summary>
        /// Utils.EncloseInSquareBrackets brackets the database name; no existence test is added.
        /// </summary>
        public string SqlFor(UseDatabaseStatement useDatabaseStatement)
        {
            var databaseName = Utils.EncloseInSquareBrackets(useDatabaseStatement.DatabaseName);

            return string.Format("USE {0}", databaseName);
        }

        public string SqlFor(DropSecurityPolicyStatement statement)
        {
            return string.Format("DROP SECURITY POLICY {0}", statement.SecurityPolicyName);
        }

        public string SqlFor(AlterSecurityPolicySetStateStatement statement)
        {
            return string.Format("ALTER SECURITY POLICY {0}\nWITH (STATE = {1})\n", statement.SecurityPolicyName, statement.State);
        }

        /// <summary>
        /// The string form of NotForReplicationChange is written on its own line, directly before
        /// NOT FOR REPLICATION.
        /// </summary>
        public string SqlFor(AlterSecurityPolicySetNotForReplicationStatement statement)
        {
            return string.Format("ALTER SECURITY POLICY {0}\n{1} NOT FOR REPLICATION\n", statement.SecurityPolicyName, statement.NotForReplicationChange);
        }

        /// <summary>
        /// Uses the same predicate layout as CREATE SECURITY POLICY, for a single predicate, after
        /// an ALTER SECURITY POLICY line.
        /// </summary>
        public string SqlFor(AlterSecurityPolicyAddSecurityPredicateStatement addPredicateStatement)
        {
            var sb = new StringBuilder();
            var predicate = addPredicateStatement.SecurityPredicate;

            sb.AppendLine(string.Format("ALTER SECURITY POLICY {0}", addPredicateStatement.SecurityPolicyName));
            sb.Append
                (
                 string.Format("ADD {0} PREDICATE {1}{2}\nON {3}{4}{5}",
                               SqlFor(predicate.PredicateType), predicate.FunctionName,
                               predicate.Arguments,
                               predicate.TableName,
                               predicate.PredicateType == PredicateType.Filter ? "" : " ",
                               SqlFor(predicate.BlockDmlOperation)));
            return sb.ToString();
        }

        /// <summary>
        /// A dropped predicate is identified only by its type and table; the function, arguments
        /// and block operation are not written.
        /// </summary>
        public string SqlFor(AlterSecurityPolicyDropSecurityPredicateStatement dropPredicateStatement)
        {
            var sb = new StringBuilder();
            var predicate = dropPredicateStatement.SecurityPredicate;

            sb.AppendLine(string.Format("ALTER SECURITY POLICY {0}", dropPredicateStatement.SecurityPolicyName));
            sb.Append(string.Format("DROP {0} PREDICATE\nON {1}", SqlFor(predicate.PredicateType), predicate.TableName));
            return sb.ToString();
        }

        /// <summary>
        /// Same layout as the add overload, with ALTER in place of ADD, so the predicate's type and
        /// table select which existing predicate changes.
        /// </summary>
        public string SqlFor(AlterSecurityPolicyAlterSecurityPredicateStatement alterPredicateStatement)
        {
            var sb = new StringBuilder();
            var predicate = alterPredicateStatement.SecurityPredicate;

            sb.AppendLine(string.Format("ALTER SECURITY POLICY {0}", alterPredicateStatement.SecurityPolicyName));
            sb.Append
                (
                 string.Format("ALTER {0} PREDICATE {1}{2}\nON {3}{4}{5}",
                               SqlFor(predicate.PredicateType), predicate.FunctionName,
                               predicate.Arguments,
                               predicate.TableName,
                               predicate.PredicateType == PredicateType.Filter ? "" : " ",
                               SqlFor(predicate.BlockDmlOperation)));
            return sb.ToString();
        }

        /// <summary>
        /// Only EnabledWithMigration maps to OUTBOUND; every other state produces PAUSED.
        /// </summary>
        public string SqlFor(AlterTableEnableRemoteDataArchiveStatement statement)
        {
            var archiveState = statement.RemoteDataArchiveState == RemoteDataArchiveState.EnabledWithMigration
                                      ? "OUTBOUND"
                                      : "PAUSED";

            return string.Format("ALTER TABLE {0} SET (REMOTE_DATA_ARCHIVE = ON (MIGRATION_STATE = {1}))", statement.TableName, archiveState);
        }

        /// <summary>
        /// WITH CHECK makes the server validate existing rows while re-enabling, so the constraint
        /// ends up trusted; the next overload re-enables without that validation.
        /// </summary>
        public string SqlFor(AlterTableWithCheckCheckConstraintStatement statement)
        {
            return string.Format("ALTER TABLE {0} WITH CHECK CHECK CONSTRAINT {1}", statement.TableName,
                                 Utils.EncloseInSquareBrackets(statement.KeyName));
        }

        public string SqlFor(AlterTableCheckConstraintStatement statement)
        {
            return string.Format("ALTER TABLE {0} CHECK CONSTRAINT {1}", statement.TableName, Utils.EncloseInSquareBrackets(statement.KeyName));
        }

        public string SqlFor(DisableIndexStatement statement)
        {
            return string.Format("ALTER INDEX {0} ON {1} DISABLE", statement.IndexName, statement.TableName);
        }

        /// <summary>
        /// In SQL Server, REBUILD is what re-enables a disabled index, so enabling emits ALTER
        /// INDEX ... REBUILD rather than an ENABLE keyword.
        /// </summary>
        public string SqlFor(EnableIndexStatement statement)
        {
            return string.Format("ALTER INDEX {0} ON {1} REBUILD", statement.IndexName, statement.TableName);
        }

        public string SqlFor(AddExtendedPropertyStatement addExtendedProperty)
        {
            var options = GetOptions(addExtendedProperty.Options);
            var ep = addExtendedProperty.ExtendedProperty;

            if (!ep.Value.RequiresVariable || options.AreAllEnabled(ZalriLio.DalbeBex.Engine.Options.InferTypeForSqlVariant))
            {
                return ExistenceChecker.AddCreateTestIfNeeded(ep,
                                                              string.Format("EXEC sp_addextendedproperty {0}, {1}, {2}",
                                                                            SqlScriptsHelper.SQLString(ep.Name),
                                                                            ep.Value.GetSQLValue(),
                                                                            ep.PropertyDescription()), options);
            }

            // In the variable form only the EXEC keyword passes through the create test, and the
            // name, @xp and the description are appended after it, so the checker's output must
            // end where arguments can follow. The DECLARE and SELECT lines sit outside the checked
            // text.
            return string.Format("DECLARE @xp {0}\r\nSELECT @xp={1}\r\n{2}{3}, @xp, {4}",
                                 ep.Value.GetSQLTypeString(),
                                 ep.Value.GetSQLValue(),
                                 ExistenceChecker.AddCreateTestIfNeeded(ep, "EXEC sp_addextendedproperty ", options),
                                 SqlScriptsHelper.SQLString(ep.Name),
                                 ep.PropertyDescription());
        }

        public string SqlFor(UpdateExtendedPropertyStatement updateExtendedProperty)
        {
            var options = GetOptions(updateExtendedProperty.Options);
            var ep = updateExtendedProperty.ExtendedProperty;

            return !ep.Value.RequiresVariable
                       ? string.Format("EXEC sp_updateextendedproperty {0}, {1}, {2}",
                                       SqlScriptsHelper.SQLString(ep.Name),
                                       ep.Value.GetSQLValue(),
                                       ep.PropertyDescription())
                       : string.Format("DECLARE @xp {0}\r\nSELECT @xp={1}\r\nEXEC sp_updateextendedproperty {2}, @xp, {3}",
                                       ep.Value.GetSQLTypeString(), ep.Value.GetSQLValue(),
                                       SqlScriptsHelper.SQLString(ep.Name),
                                       ep.PropertyDescription());
        }

        /// <summary>
        /// The drop takes only the name and the property description; the value is not needed.
        /// </summary>
        public string SqlFor(DropExtendedPropertyStatement dropExtendedProperty)
        {
            var options = GetOptions(dropExtendedProperty.Options);
            var ep = dropExtendedProperty.ExtendedProperty;

            return ExistenceChecker.AddDropTestIfNeeded(ep, "EXEC sp_dropextendedproperty " + SqlScriptsHelper.SQLString(ep.Name) + ", " + ep.PropertyDescription(),
                                                        options);
        }

        /// <summary>
        /// The template's {0} is filled with the table's FullyQualifiedName after the
        /// change-tracking test is applied, so the checker's output must keep that placeholder and
        /// contain no other unescaped braces.
        /// </summary>
        public string SqlFor(AlterTableDisableChangeTrackingStatement alterTableDisableChangeTracking)
        {
            var options = GetOptions(alterTableDisableChangeTracking.Options);
            var table = alterTableDisableChangeTracking.Table;

            return string.Format(ExistenceChecker.AddDisableChangeTrackingTestIfNeeded(table, "ALTER TABLE {0} DISABLE CHANGE_TRACKING", options), table.FullyQualifiedName);
        }

        /// <summary>
        /// The user-defined type renders its own CREATE text from the options and target features.
        /// </summary>
        public string SqlFor(CreateTypeStatement createType)
        {
            var options = GetOptions(createType.Options);
            return ExistenceChecker.AddCreateTestIfNeeded(createType.UserDefinedType, createType.UserDefinedType.GetSQL(options, m_TargetFeatures), options);
        }

        public string SqlFor(DropTypeStatement dropType)
        {
            var options = GetOptions(dropType.Options);
            var type = dropType.UserDefinedType;

            var sql = "DROP TYPE " + type.FullyQualifiedName;
            return ExistenceChecker.AddDropTestIfNeeded(type, sql, options);
        }

        public string SqlFor(DropFunctionStatement dropFunction)
        {
            var options = GetOptions(dropFunction.Options);
            var func = dropFunction.Function;

            var sql = "DROP FUNCTION " + func.FullyQualifiedName;
            return ExistenceChecker.AddDropTestIfNeeded(func, sql, options);
        }

        public string SqlFor(BeginTransactionStatement beginTransaction)
        {
            return "BEGIN TRANSACTION";
        }

        public string SqlFor(CommitTransactionStatement commitTransaction)
        {
            return "COMMIT TRANSACTION";
        }

        /// <summary>
        /// Puts each sequence attribute on its own CRLF line. Example: Start 1, Increment 1,
        /// IsCycling false, IsCached true and CacheSize 50 give START WITH 1, INCREMENT BY 1, NO
        /// CYCLE and CACHE 50. Caching without a CacheSize leaves CACHE followed by a space.
        /// </summary>
        public string SqlFor(CreateSequenceStatement createSequence)
        {
            var options = GetOptions(createSequence.Options);
            var sequence = createSequence.Sequence;

            return ExistenceChecker.AddCreateTestIfNeeded(sequence,
                                             string.Format(
                                                 "CREATE SEQUENCE [{0}].[{1}]\r\nAS {2}\r\nSTART WITH {3}\r\nINCREMENT BY {4}" +
                                                 "\r\nMINVALUE {5}\r\nMAXVALUE {6}\r\n{7}\r\n{8}",
                                                 sequence.Owner, sequence.Name,
                                                 sequence.TypeNameWithScaleAndPrecision,
                                                 sequence.Start,
                                                 sequence.Increment,
                                                 sequence.MinValue,
                                                 sequence.MaxValue,
                                                 sequence.IsCycling ? "CYCLE" : "NO CYCLE",
                                                 sequence.IsCached
                                                     ? "CACHE " +
                                                       (sequence.CacheSize.HasValue
                                                            ? sequence.CacheSize.Value.ToString()
                                                            : "")
                                                     : "NO CACHE" ), options);
        }

        public string SqlFor(DropSequenceStatement dropSequence)
        {
            var options = GetOptions(dropSequence.Options);

            return ExistenceChecker.AddDropTestIfNeeded(dropSequence.Sequence, "DROP SEQUENCE " + dropSequence.Sequence.FullyQualifiedName, options);
        }

        /// <summary>
        /// Re-raises the caught error with its own message, severity and state. ERROR_MESSAGE and
        /// the related functions return NULL outside a CATCH block, so this text belongs inside
        /// one. The first line has no tab because the try/catch overload prefixes one to each
        /// nested statement.
        /// </summary>
        public string SqlFor(RaiseErrorStatement raiseErrorStatement)
        {
            StringBuilder sb = new StringBuilder();
            sb.AppendLine("DECLARE @msg nvarchar(max);");
            sb.AppendLine("\tDECLARE @severity int;");
            sb.AppendLine("\tDECLARE @state int;");
            sb.AppendLine("\tSELECT @msg = ERROR_MESSAGE(), @severity = ERROR_SEVERITY(), @state = ERROR_STATE();");
            sb.AppendLine("\tRAISERROR(@msg, @severity, @state);");

            return sb.ToString();
        }

        /// <summary>
        /// Writes only the attributes that differ between the source sequence and the target
        /// sequence, each with the source value; identical sequences give just ALTER SEQUENCE name.
        /// </summary>
        public string SqlFor(AlterSequenceStatement alterSequence)
        {
            var options = GetOptions(alterSequence.Options);
            var sequence = alterSequence.Sequence;
            var targetSequence = alterSequence.TargetSequence;

            var sb = new StringBuilder();

            sb.Append("ALTER SEQUENCE ").Append(sequence.FullyQualifiedName);

            // A changed Start restarts at the source Start. With Start unchanged, a target Start
            // outside the source's MinValue..MaxValue range restarts at MinValue; example: both
            // Starts 0 and source MinValue 10 give RESTART WITH 10.
            if (sequence.Start != targetSequence.Start)
            {
                sb.Append(" RESTART WITH ").Append(sequence.Start);
            }
            else if (targetSequence.Start < sequence.MinValue || targetSequence.Start > sequence.MaxValue)
            {
                sb.Append(" RESTART WITH ").Append(sequence.MinValue);
            }

            if (sequence.Increment != targetSequence.Increment)
            {
                sb.Append(" INCREMENT BY ").Append(sequence.Increment);
            }

            if (sequence.MinValue != targetSequence.MinValue)
            {
                sb.Append(" MINVALUE ").Append(sequence.MinValue);
            }

            if (sequence.MaxValue != targetSequence.MaxValue)
            {
                sb.Append(" MAXVALUE ").Append(sequence.MaxValue);
            }

            // The cycle and cache keywords carry a space on both sides, which only adds whitespace
            // between clauses.
            if (sequence.IsCycling != targetSequence.IsCycling)
            {
                sb.Append(!sequence.IsCycling ? " NO CYCLE " : " CYCLE ");
            }

            // A change in either caching or CacheSize rewrites the cache clause; a null CacheSize
            // leaves CACHE without a number.
            if (sequence.IsCached != targetSequence.IsCached || sequence.CacheSize != targetSequence.CacheSize)
            {
                sb.Append(!sequence.IsCached ? " NO CACHE " : " CACHE " + (sequence.CacheSize == null ? "" : sequence.CacheSize.ToString()));
            }

            return ExistenceChecker.AddAlterTestIfNeeded(sequence, sb.ToString(), options);
        }

        public string SqlFor(DropQueueStatement dropQueueStatement)
        {
            var queue = dropQueueStatement.Queue;
            var options = GetOptions(dropQueueStatement.Options);
            return ExistenceChecker.AddDropTestIfNeeded(queue, "DROP QUEUE " + queue.FullyQualifiedName, options);
        }

        /// <summary>
        /// Builds ALTER QUEUE with only the options that are set; appendedOption decides whether
        /// the next option starts with WITH or with a comma. Example: Status ON and
        /// ActivationStatus OFF give ALTER QUEUE q WITH STATUS = ON, ACTIVATION ( STATUS=OFF).
        /// </summary>
        public string SqlFor(AlterQueueStatement alterQueueStatement)
        {
            var queueName = alterQueueStatement.QueueName;
            var alterQueueOptions = alterQueueStatement.AlterQueueOptions;

            var sb = new StringBuilder();
            var appendedOption = false;

            sb.Append("ALTER QUEUE ");
            sb.Append(queueName);

            if (alterQueueOptions.Status != null)
            {
                sb.Append(" WITH STATUS = ");
                sb.Append(alterQueueOptions.Status);
                appendedOption = true;
            }

            if (alterQueueOptions.Retention != null)
            {
                sb.Append(appendedOption ? "," : " WITH");
                sb.Append(" RETENTION = ");
                sb.Append(alterQueueOptions.Retention);
                appendedOption = true;
            }

            if(alterQueueOptions.PoisonMessageHandlingStatus != null)
            {
                sb.Append(appendedOption ? "," : " WITH");
                sb.AppendFormat(" POISON_MESSAGE_HANDLING (STATUS={0})", alterQueueOptions.PoisonMessageHandlingStatus);
                appendedOption = true;
            }

            // Any activation field that is set opens a single ACTIVATION clause.
            // DropActivationProcedure takes precedence: it writes DROP, and the other activation
            // fields are ignored.
            if (alterQueueOptions.DropActivationProcedure ||
                alterQueueOptions.ActivationProcedure != null ||
                alterQueueOptions.ActivationStatus != null ||
                alterQueueOptions.MaxQueueReaders != null ||
                alterQueueOptions.ExecuteAs != null)
            {
                sb.Append(appendedOption ? "," : " WITH");
                bool appendedActivationOption = false;
                sb.Append(" ACTIVATION (");
                if (alterQueueOptions.DropActivationProcedure)
                {
                    sb.Append("DROP");
                    appendedActivationOption = true;
                }
                else
                {
                    // Inside ACTIVATION the same comma rule repeats through
                    // appendedActivationOption, in the order STATUS, PROCEDURE_NAME,
                    // MAX_QUEUE_READERS, EXECUTE AS.
                    if (alterQueueOptions.ActivationStatus != null)
                    {
                        sb.Append(" STATUS=");
                        sb.Append(alterQueueOptions.ActivationStatus);
                        appendedActivationOption = true;
                    }
                    if (alterQueueOptions.ActivationProcedure != null)
                    {
                        if (appendedActivationOption)
                        {
                            sb.Append(",");
                        }
                        sb.Append(" PROCEDURE_NAME=");
                        sb.Append(alterQueueOptions.ActivationProcedure);
                        appendedActivationOption = true;
                    }
                    if (alterQueueOptions.MaxQueueReaders != null)
                    {
                        if (appendedActivationOption)
                        {
                            sb.Append(",");
                        }
                        sb.Append(" MAX_QUEUE_READERS=");
                        sb.Append(alterQueueOptions.MaxQueueReaders.Value);
                        appendedActivationOption = true;
                    }
                    if (alterQueueOptions.ExecuteAs != null)
                    {
                        if (appendedActivationOption)
                        {
                            sb.Append(",");
                        }
                        sb.Append(" EXECUTE AS ");
                        sb.Append(alterQueueOptions.ExecuteAs);
                        appendedActivationOption = true;
                    }
                }
                // Closes the clause when something was written; otherwise the builder is shortened
                // by the length of the opening text to remove it.
                if(appendedActivationOption)
                {
                    sb.Append(")");
                }
                else
                {
                    sb.Length -= " ACTIVATION (".Length;
                }
            }

            return sb.ToString();
        }

        /// <summary>
        /// The event notification renders its own CREATE text from the resolved options.
        /// </summary>
        public string SqlFor(CreateEventNotificationStatement createEventNotificationStatement)
        {
            var options = GetOptions(createEventNotificationStatement.Options);
            var eventNotification = createEventNotificationStatement.EventNotification;
            return ExistenceChecker.AddCreateTestIfNeeded(eventNotification, eventNotification.GetCreateSql(options), options);
        }

        /// <summary>
        /// Event notifications are dropped ON QUEUE of their Parent, so the notification must have
        /// a parent object.
        /// </summary>
        public string SqlFor(DropEventNotificationStatement dropEventNotificationStatement)
        {
            var eventNotification = dropEventNotificationStatement.EventNotification;
            var parent = eventNotification.Parent;
            var options = GetOptions(dropEventNotificationStatement.Options);

            return ExistenceChecker.AddDropTestIfNeeded(eventNotification, "DROP EVENT NOTIFICATION " + eventNotification.FullyQualifiedName + " ON QUEUE " + parent.FullyQualifiedName, options);
        }

        /// <summary>
        /// The queue renders its own CREATE text, which the create test keyed on the queue then
        /// wraps.
        /// </summary>
        public string SqlFor(CreateQueueStatement createQueueStatement)
        {
            var options = GetOptions(createQueueStatement.Options);
            var queue = createQueueStatement.Queue;
            return ExistenceChecker.AddCreateTestIfNeeded(queue, queue.GetCreateSql(options), options);
        }

        /// <summary>
        /// The DROP uses the statement's SprocName, while the test is keyed on the Sproc object.
        /// </summary>
        public string SqlFor(DropStoredProcedureStatement dropSproc)
        {
            return ExistenceChecker.AddDropTestIfNeeded(dropSproc.Sproc, "DROP PROCEDURE " + dropSproc.SprocName, GetOptions(dropSproc.Options));
        }

        /// <summary>
        /// As with foreign keys, only the leading ALTER TABLE passes through the alter test, which
        /// is keyed on the constraint. The table name and the NOCHECK CONSTRAINT clause are
        /// appended after it, and the text ends with CRLF.
        /// </summary>
        public string SqlFor(AlterTableNocheckConstraintStatement alterTable)
        {
            var sb = new StringBuilder();
            sb.Append(ExistenceChecker.AddAlterTestIfNeeded(alterTable.Constraint, "ALTER TABLE ", GetOptions(alterTable.Options)));
            sb.Append(alterTable.TableName);

            sb.Append(" NOCHECK CONSTRAINT ");
            sb.Append(Utils.EncloseInSquareBrackets(alterTable.ConstraintName));
            sb.Append("\r\n");
            return sb.ToString();
        }

        /// <summary>
        /// Builds the table body with a fresh ComparisonContext from the resolved options, plus the
        /// rebuild target table and the modified field targets, and returns it with no existence
        /// test.
        /// </summary>
        public string SqlFor(CreateTableWithoutExistenceCheckStatement createTableWithoutExistenceCheck)
        {
            var options = GetOptions(createTableWithoutExistenceCheck.Options);
            var context = new ComparisonContext(options, null);
            return TableSql.TableBodySql(createTableWithoutExistenceCheck.Table, options, createTableWithoutExistenceCheck.Table.FullyQualifiedName, createTableWithoutExistenceCheck.RebuildPrefix, 
                m_TargetFeatures, context, createTableWithoutExistenceCheck.RebuildTargetTable, createTableWithoutExistenceCheck.ModifiedFieldTargets);
        }

        /// <summary>
        /// Uses the same body builder without the rebuild target and modified fields, then wraps
        /// the result in the create test.
        /// </summary>
        public string SqlFor(CreateTableStatement createTable)
        {
            var options = GetOptions(createTable.Options);
            var context = new ComparisonContext(options, null);
            var sql = TableSql.TableBodySql(createTable.Table, options, createTable.Table.FullyQualifiedName, createTable.RebuildPrefix, m_TargetFeatures, context);
            return ExistenceChecker.AddCreateTestIfNeeded(createTable.Table, sql, options);
        }

        /// <summary>
        /// Table must be a FileTable, or the cast throws InvalidCastException. The body comes from
        /// FileTable.FileTableBodySQL with the statement's TableName.
        /// </summary>
        public string SqlFor(CreateFileTableStatement createTable)
        {
            var sql = FileTable.FileTableBodySQL((FileTable)createTable.Table, createTable.TableName);
            return ExistenceChecker.AddCreateTestIfNeeded(createTable.Table, sql, GetOptions(createTable.Options));
        }

        /// <summary>
        /// Renders nested statements by calling Accept with this generator, so the matching SqlFor
        /// overload here turns each one into SQL.
        /// </summary>
        public string SqlFor(TryCatchStatement tryCatchStatement)
        {
            var sb = new StringBuilder();
            sb.AppendLine("BEGIN TRY");
            // Only the first line of each nested result gets the tab prefix; multi-line results
            // supply their own indentation, as the raise-error text does.
            sb.AppendLine("\t" + tryCatchStatement.InnerStatement.Accept(this));
            sb.AppendLine("END TRY");
            sb.AppendLine("BEGIN CATCH");
            foreach (var catchStatement in tryCatchStatement.CatchStatements)
            {
                sb.AppendLine("\t" + catchStatement.Accept(this));
            }
            sb.AppendLine("END CATCH");

            return sb.ToString();
        }

        public string SqlFor(SqlScriptStatements.ErrorHandlingStatements.SetNoExecStatement statement)
        {
            return "SET NOEXEC ON";
        }

        /// <summary>
        /// Replaces NULLs in the field with the column's default; the same qualified name fills
        /// both the SET target and the WHERE test.
        /// </summary>
        public string SqlFor(UpdateValuesWhereNullStatement statement)
        {
            return string.Format("UPDATE {0} SET {1}=DEFAULT WHERE {2} IS NULL", statement.TableName, statement.FieldQualifiedName, statement.FieldQualifiedName);
        }

        /// <summary>
        /// Writes an event to the SQL Server log only when the current login may execute
        /// sys.xp_logevent, so logins without that permission skip it instead of failing. The
        /// database name is escaped for a JSON string, backslashes first and double quotes second;
        /// the reverse order would double the backslashes added for the quotes. Example: a name a"b
        /// becomes a\"b.
        /// </summary>
        public string SqlFor(DeploymentLoggingStatement statement)
        {
            return "-- This statement writes to the SQL Server Log so SQL Monitor can show this deployment.\r\n" +
                   "IF HAS_PERMS_BY_NAME(N'sys.xp_logevent', N'OBJECT', N'EXECUTE') = 1\r\n" +
                   "BEGIN\r\n" +
                   "    DECLARE @databaseName AS nvarchar(2048), @eventMessage AS nvarchar(2048)\r\n" +
                   "    SET @databaseName = REPLACE(REPLACE(DB_NAME(), N'\\', N'\\\\'), N'\"', N'\\\"')\r\n" +
                   "    SET @eventMessage = N'Zalrilio SQL Compare: { \"deployment\": { \"description\": \"Zalrilio SQL Compare deployed to ' + @databaseName + N'\", \"database\": \"' + @databaseName + N'\" }}'\r\n" +
                   "    EXECUTE sys.xp_logevent 55000, @eventMessage\r\n" +
                   "END";
        }

        #endregion

        /// <summary>
        /// A non-null argument is returned as given, and null falls back to the Options field set
        /// in the constructor. Overloads that use options route their statement's Options through
        /// here.
        /// </summary>
        private Options GetOptions(Options? options)
        {
            return options ?? Options;
        }
    }
}
