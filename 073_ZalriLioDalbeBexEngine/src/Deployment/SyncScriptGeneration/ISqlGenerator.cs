/*
 * Declares one SqlFor overload per deployment statement type, each returning that statement's SQL
 * text. An implementer must supply a method for every listed type, so adding a statement type
 * means adding an overload here and in every implementer. C# picks among overloads by the
 * compile-time type of the argument, and every parameter is a specific statement type. A value
 * held only as IDeploymentScriptStatement therefore matches none of them, and a caller must first
 * have the specific type in hand. The JetBrains [NotNull] marks on arguments and results guide
 * static analysis only and add no null check at run time.
 */
using JetBrains.Annotations;
using ZalriLio.DalbeBex.Engine.Deployment.SyncScriptGeneration.SqlScriptStatements;
using ZalriLio.DalbeBex.Engine.Deployment.SyncScriptGeneration.SqlScriptStatements.ErrorHandlingStatements;

namespace ZalriLio.DalbeBex.Engine.Deployment.SyncScriptGeneration {
    /// <summary>
    /// A base interface for deployment script SQL generators
    /// </summary>
    /// <remarks>
    /// Should be implemented defining one SqlFor method for each deployment statement being generated
    /// </remarks>
    internal interface ISqlGenerator {
        /// <summary>
        /// Drop, create and rename exist both as plain statement types and as WithoutExistenceCheck
        /// types further down. These are separate types with separate overloads, so the type a
        /// statement is built as decides which method renders it.
        /// </summary>
        [NotNull]
        string SqlFor([NotNull] DropTableStatement dropTable);

        [NotNull]
        string SqlFor([NotNull] DropStoredProcedureStatement dropSproc);

        [NotNull]
        string SqlFor([NotNull] AlterTableNocheckConstraintStatement dropTable);

        [NotNull]
        string SqlFor([NotNull] AlterTableAlterColumnStatement alterTableAlterColumnStatement);

        [NotNull]
        string SqlFor([NotNull] DropDdlTriggerStatement statement);

        [NotNull]
        string SqlFor([NotNull] CreateTableStatement createTable);

        /// <summary>
        /// This overload is chosen only when the argument's compile-time type is
        /// CreateFileTableStatement. A value typed as CreateTableStatement goes to the overload
        /// above, whatever its run-time type.
        /// </summary>
        [NotNull]
        string SqlFor([NotNull] CreateFileTableStatement createTable);

        [NotNull]
        string SqlFor([NotNull] DropTableWithoutExistenceCheckStatement createTable);

        [NotNull]
        string SqlFor([NotNull] CreateTableWithoutExistenceCheckStatement createTableWithoutExistenceCheck);

        [NotNull]
        string SqlFor([NotNull] InsertIntoTableStatement insertIntoTable);

        /// <summary>
        /// This type and ErrorHandlingCleanupStatement come from the ErrorHandlingStatements
        /// namespace, which is why that namespace has its own using directive. SetNoExecStatement
        /// near the end is a different type with its own overload.
        /// </summary>
        [NotNull]
        string SqlFor([NotNull] ErrorHandlingSetNoExecStatement errorHandlingSetNoExec);

        [NotNull]
        string SqlFor([NotNull] ErrorHandlingCleanupStatement errorHandlingCleanup);

        [NotNull]
        string SqlFor([NotNull] UpdateStatisticsStatement updateStatistics);

        [NotNull]
        string SqlFor([NotNull] DropAssemblyStatement dropAssembly);

        [NotNull]
        string SqlFor([NotNull] CreateViewStatement createView);

        [NotNull]
        string SqlFor([NotNull] DropViewStatement dropView);

        [NotNull]
        string SqlFor([NotNull] ChangeOwnerStatement changeOwner);

        [NotNull]
        string SqlFor([NotNull] RenameStatement rename);

        [NotNull]
        string SqlFor([NotNull] RenameWithoutExistenceCheckStatement renameWithoutExistenceCheck);

        [NotNull]
        string SqlFor([NotNull] RefreshViewStatement refreshView);

        [NotNull]
        string SqlFor([NotNull] AlterViewStatement alterView);

        [NotNull]
        string SqlFor([NotNull] CreateStoredProcedureStatement createStoredProcedure);

        [NotNull]
        string SqlFor([NotNull] AlterStoredProcedureStatement alterStoredProcedure);

        [NotNull]
        string SqlFor([NotNull] CreateFunctionStatement createFunction);

        [NotNull]
        string SqlFor([NotNull] AlterFunctionStatement alterFunction);

        [NotNull]
        string SqlFor([NotNull] CreateSynonymStatement createSynonym);

        [NotNull]
        string SqlFor([NotNull] CreateTriggerStatement createTrigger);

        [NotNull]
        string SqlFor([NotNull] SetTriggerOrderStatement setTriggerOrder);

        [NotNull]
        string SqlFor([NotNull] DisableTriggerStatement disableTrigger);

        [NotNull]
        string SqlFor([NotNull] CreateDdlTriggerStatement createDdlTrigger);

        [NotNull]
        string SqlFor([NotNull] AlterDdlTriggerStatement alterDdlTrigger);

        [NotNull]
        string SqlFor([NotNull] AlterTableRebuildPartitionStatement alterTableRebuildPartition);

        [NotNull]
        string SqlFor([NotNull] CreateIndexStatement createIndex);

        [NotNull]
        string SqlFor([NotNull] BindDefaultStatement bindDefault);

        [NotNull]
        string SqlFor([NotNull] SetIdentityInsertStatement setIdentityInsert);

        [NotNull]
        string SqlFor([NotNull] DropIndexStatement dropIndex);

        [NotNull]
        string SqlFor([NotNull] AlterTableAddUniqueConstraintStatement alterTableAddUniqueConstraint);

        [NotNull]
        string SqlFor([NotNull] AlterTableDropConstraintStatement alterTableDropConstraint);

        [NotNull]
        string SqlFor([NotNull] AddExtendedPropertyStatement addExtendedProperty);

        [NotNull]
        string SqlFor([NotNull] UpdateExtendedPropertyStatement updateExtendedProperty);

        [NotNull]
        string SqlFor([NotNull] DropExtendedPropertyStatement dropExtendedProperty);

        [NotNull]
        string SqlFor([NotNull] AlterTableDisableChangeTrackingStatement alterTableDisableChangeTracking);

        [NotNull]
        string SqlFor([NotNull] CreateTypeStatement createType);

        [NotNull]
        string SqlFor([NotNull] DropTypeStatement dropType);

        [NotNull]
        string SqlFor([NotNull] DropFunctionStatement dropFunction);

        /// <summary>
        /// This result, and the CommitTransactionStatement result below, carry no [NotNull] mark,
        /// so the annotations give callers no non-null guarantee for these two.
        /// </summary>
        string SqlFor([NotNull] BeginTransactionStatement beginTransaction);

        string SqlFor([NotNull] CommitTransactionStatement commitTransaction);

        [NotNull]
        string SqlFor([NotNull] CreateSequenceStatement createSequence);

        [NotNull]
        string SqlFor([NotNull] DropSequenceStatement dropSequence);

        [NotNull]
        string SqlFor([NotNull] RaiseErrorStatement raiseErrorStatement);

        [NotNull]
        string SqlFor([NotNull] AlterSequenceStatement alterSequence);

        [NotNull]
        string SqlFor([NotNull] DropQueueStatement dropQueueStatement);

        [NotNull]
        string SqlFor([NotNull] AlterQueueStatement alterQueueStatement);

        [NotNull]
        string SqlFor([NotNull] CreateEventNotificationStatement createEventNotificationStatement);

        [NotNull]
        string SqlFor([NotNull] DropEventNotificationStatement dropEventNotificationStatement);

        [NotNull]
        string SqlFor([NotNull] CreateQueueStatement createQueueStatement);

        [NotNull]
        string SqlFor([NotNull] AlterTableAddForeignKeyStatement alterTableAddForeignKey);

        [NotNull]
        string SqlFor([NotNull] EnableSelectiveXmlIndexesStatement enableSelectiveXmlIndexesStatement);

        /// <summary>
        /// Full-text statement types live in the nested SqlScriptStatements.FullText namespace. The
        /// using directive for SqlScriptStatements does not bring nested namespaces in, so these
        /// types are written partly qualified. The same holds for the SecurityPolicies and
        /// SessionControlStatements types below.
        /// </summary>
        [NotNull]
        string SqlFor([NotNull] SqlScriptStatements.FullText.CreateFullTextIndexStatement fullTextIndex);

        [NotNull]
        string SqlFor([NotNull] SqlScriptStatements.FullText.CreateFullTextCatalogStatement fullTextCatalog);

        [NotNull]
        string SqlFor([NotNull] SqlScriptStatements.FullText.DropFullTextCatalogStatement fullTextCatalog);

        [NotNull]
        string SqlFor([NotNull] SqlScriptStatements.FullText.AlterFullTextIndexAddColumnStatement fullTextIndexColumn);

        [NotNull]
        string SqlFor([NotNull] SqlScriptStatements.FullText.AlterFullTextCatalogSetIsAccentSensitiveStatement fullTextCatalog);

        [NotNull]
        string SqlFor([NotNull] SqlScriptStatements.FullText.AlterFullTextCatalogSetIsDefaultStatement fullTextCatalog);

        [NotNull]
        string SqlFor([NotNull] SqlScriptStatements.FullText.AlterFullTextIndexEnableStatement enableFullTextIndex);

        [NotNull]
        string SqlFor([NotNull] SqlScriptStatements.FullText.AlterFullTextIndexSetChangeTrackingStatement fullTextIndex);

        [NotNull]
        string SqlFor([NotNull] SqlScriptStatements.FullText.AlterFullTextIndexSetStoplistStatement fullTextIndex);

        [NotNull]
        string SqlFor([NotNull] SqlScriptStatements.FullText.DropFullTextIndexStatement fullTextIndex);

        [NotNull]
        string SqlFor([NotNull] SqlScriptStatements.FullText.AlterFullTextIndexDropColumnStatement fullTextIndex);

        [NotNull]
        string SqlFor([NotNull] AlterServiceStatement statement);

        [NotNull]
        string SqlFor([NotNull] DropUserStatement statement);

        [NotNull]
        string SqlFor([NotNull] CreateAssemblyStatement statement);

        [NotNull]
        string SqlFor([NotNull] AlterAuthorizationStatement statement);

        [NotNull]
        string SqlFor([NotNull] AlterTableAddPrimaryKeyStatement alterTableAddPrimaryKeyStatement);

        [NotNull]
        string SqlFor([NotNull] DropRoleMemberStatement dropRoleMemberStatement);

        [NotNull]
        string SqlFor([NotNull] AddRoleMemberStatement addRoleMemberStatement);

        [NotNull]
        string SqlFor([NotNull] DropRoleStatement dropRoleStatement);

        [NotNull]
        string SqlFor([NotNull] AlterTableDropColumnStatement columnDrop);

        [NotNull]
        string SqlFor([NotNull] PrintStatement printStatement);

        [NotNull]
        string SqlFor([NotNull] CommentHeader commentHeader);

        /// <summary>
        /// SET-style statements are split over several types: this one,
        /// SetTransactionIsolationLevelStatement, SetNoExecStatement and
        /// ErrorHandlingSetNoExecStatement. Each has its own overload, so none of them is handled
        /// by another's method.
        /// </summary>
        [NotNull]
        string SqlFor([NotNull] SqlSetStatement sqlSetStatement);

        [NotNull]
        string SqlFor([NotNull] SetTransactionIsolationLevelStatement setTransactionIsolationLevelStatement);

        [NotNull]
        string SqlFor([NotNull] CreateRoleStatement createRoleStatement);

        /// <summary>
        /// The create and drop security policy types resolve without qualification, while the ALTER
        /// forms further down come from the nested SecurityPolicies namespace.
        /// </summary>
        [NotNull]
        string SqlFor([NotNull] CreateSecurityPolicyStatement statement);

        [NotNull]
        string SqlFor([NotNull] SqlScriptStatements.SessionControlStatements.UseDatabaseStatement useDatabaseStatement);

        [NotNull]
        string SqlFor([NotNull] DropSecurityPolicyStatement statement);

        [NotNull]
        string SqlFor([NotNull] SqlScriptStatements.SecurityPolicies.AlterSecurityPolicySetStateStatement statement);

        [NotNull]
        string SqlFor([NotNull] SqlScriptStatements.SecurityPolicies.AlterSecurityPolicySetNotForReplicationStatement statement);

        [NotNull]
        string SqlFor([NotNull] SqlScriptStatements.SecurityPolicies.AlterSecurityPolicyAddSecurityPredicateStatement statement);

        [NotNull]
        string SqlFor([NotNull] SqlScriptStatements.SecurityPolicies.AlterSecurityPolicyDropSecurityPredicateStatement statement);

        [NotNull]
        string SqlFor([NotNull] SqlScriptStatements.SecurityPolicies.AlterSecurityPolicyAlterSecurityPredicateStatement statement);

        [NotNull]
        string SqlFor([NotNull] AlterTableEnableRemoteDataArchiveStatement statement);

        /// <summary>
        /// Kept apart from AlterTableCheckConstraintStatement below and
        /// AlterTableNocheckConstraintStatement above. In T-SQL, the WITH CHECK CHECK form also
        /// validates existing rows, which plain CHECK CONSTRAINT does not.
        /// </summary>
        [NotNull]
        string SqlFor([NotNull] AlterTableWithCheckCheckConstraintStatement statement);

        [NotNull]
        string SqlFor([NotNull] AlterTableCheckConstraintStatement statement);

        [NotNull]
        string SqlFor([NotNull] AlterTableSetSystemVersioningStatement alterTableAddPrimaryKeyStatement);

        [NotNull]
        string SqlFor([NotNull] AlterTableAddPeriodForSystemTimeStatement statement);

        [NotNull]
        string SqlFor([NotNull] AlterTableDropPeriodForSystemTimeStatement statement);

        [NotNull]
        string SqlFor([NotNull] DisableIndexStatement statement);

        [NotNull]
        string SqlFor([NotNull] EnableIndexStatement statement);

        [NotNull]
        string SqlFor([NotNull] TryCatchStatement tryCatchStatement);

        [NotNull]
        string SqlFor([NotNull] SetNoExecStatement statement);

        [NotNull]
        string SqlFor([NotNull] UpdateValuesWhereNullStatement statement);

        [NotNull]
        string SqlFor([NotNull] DeploymentLoggingStatement statement);
    }
}
