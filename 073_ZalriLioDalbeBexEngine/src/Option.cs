/*
 * Lists the comparison and deployment switches by name. Members carry no explicit values, so each
 * one's number is its position in the list. One obsolete alias shares a number with the option
 * that replaces it.
 */
namespace ZalriLio.DalbeBex.Engine
{
    using System;

    [ZalriLio.DalbeBex.Engine.SmartAssembly.DoNotObfuscateType]
    public enum Option
    {
        /// <summary>
        /// ForceColumnOrder is 0 and each later member counts up by one, up to NoDeploymentLogging
        /// at 82. Inserting or reordering members shifts the numbers of every member after that
        /// point.
        /// </summary>
        ForceColumnOrder,
        IgnoreFillFactor,
        IgnorePermissions,
        IgnoreWhiteSpace,
        IgnoreBindings,
        IgnoreQuotedIdentifiersAndAnsiNullSettings,
        CaseSensitiveObjectDefinition,
        IgnoreExtendedProperties,
        IgnoreFullTextIndexing,
        NoSQLPlumbing,
        IgnoreCollations,
        IgnoreComments,
        IgnoreIndexes,
        IgnoreKeys,
        IgnoreChecks,
        IgnoreTriggers,
        IncludeDependencies,
        IgnoreInsteadOfTriggers,
        IgnoreFileGroups,
        IgnoreIdentitySeedAndIncrement,
        IgnoreWithNocheck,
        IgnoreConstraintNames,
        IgnoreStatistics,
        DoNotOutputCommentHeader,
        AddWithEncryption,
        IgnoreSynonymDependencies,
        SeparateTriggers,
        IgnoreOwners,
        IgnoreQueueEventNotifications,
        TargetIsPre2005,
        UseClrUdtToStringForClrMigration,
        ConsiderNextFilegroupInPartitionSchemes,
        IgnoreCertificatesAndCryptoKeys,
        IgnoreTriggerOrder,
        IgnoreUsers,
        IgnoreUserProperties,
        DisableAndReenableDdlTriggers,
        IgnoreWithElementOrder,
        IgnoreIndexLockProperties,
        IgnoreReplicationTriggers,
        IgnoreIdentityProperties,
        IgnoreNotForReplication,
        TargetIsPre2008,
        IgnoreDataCompression,
        IgnoreDatabaseAndServerName,
        AddDatabaseUseStatement,
        IgnoreSchemaObjectAuthorization,
        DecryptPost2kEncryptedObjects,
        ForceSyncScriptGeneration,
        IgnoreStatisticsNorecompute,
        IgnoreSquareBrackets,
        ThrowOnFileParseFailed,
        EnableDeployNow,
        TargetIsSqlAzure,
        ObjectExistenceChecks,
        DropAndCreateInsteadOfAlter,
        IgnoreMigrationScripts,
        IgnoreTSQLT,
        IgnoreSystemNamedConstraintNames,
        IgnoreInternallyUsedMicrosoftExtendedProperties,
        TargetIsPre2012,
        InlineTableObjects,
        WriteAssembliesAsDlls,
        InlineFulltextFields,
        ReadAsDataToolsPermissions,
        WriteAsDataToolsPermissions,
        InferTypeForSqlVariant,
        UseSetStatementsInScriptDatabaseInfo,
        ForbidDuplicateTableStorageSettings,
        IgnoreWithEncryption,
        CloneDatabaseLevelPropertiesForMigrations,
        UseMigrationsV2,
        TargetIsPre2014,
        NoTransactions,
        NoErrorHandling,
        IgnoreNocheckAndWithNocheck,
        AssumeAlreadyInTransaction,
        UseCompatibilityLevel,
        IgnoreNullability,
        IgnoreDataSyncSchema,
        NoAutoColumnMapping,
        IgnorePerformanceIndexes,
        NoDeploymentLogging,

        /// <summary>
        /// The alias takes the value of IgnoreMigrationScripts (56), so both names denote the same
        /// option, and using the alias raises an Obsolete warning.
        /// </summary>
        [Obsolete("Please use IgnoreMigrationScripts")]
        DisableSocForLiveDbs = IgnoreMigrationScripts,
    }
}
