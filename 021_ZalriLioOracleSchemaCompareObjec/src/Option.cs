namespace ZalriLio.Oracle.SchemaCompare.ObjectModel
{
    /// <summary>
    /// Various options for comparison and script generation.
    /// </summary>
    public enum Option
    {
        /// <summary>
        /// Produce a script header.
        /// </summary>
        IncludeScriptHeader,
        /// <summary>
        /// Add <c>SET DEFINE OFF</c> to scripts so that substitution variables are not expanded.
        /// </summary>
        IncludeSetDefineOff,
        /// <summary>
        /// Include permissions on objects across schemas.
        /// </summary>
        IncludeCrossSchemaPermissions,
        /// <summary>
        /// Include system privilege scripts.
        /// </summary>
        IncludeSystemPermissions,
        /// <summary>
        /// Include permission scripts for roles on users whose names match the include/exclude filters.
        /// </summary>
        IncludeRolePermissions,
        /// <summary>
        /// Includes permission scripts for program unit privileges.
        /// </summary>
        IncludeProgUnitPermissions,
        /// <summary>
        /// Forces columns to be in the same order as in the source.
        /// </summary>
        ForceColumnOrder,
        /// <summary>
        /// Terminate statements with a forward slash only.
        /// </summary>
        ForwardSlashOnly,
        /// <summary>
        /// If set to <c>true</c> then column renames are detected as renames, rather than as adds and drops.
        /// </summary>
        DetectRenamedColumns,
        /// <summary>
        /// Drop table scripts include PURGE when set.
        /// </summary>
        PurgeDropTable,
        /// <summary>
        /// Scripts do not compile objects when set.
        /// </summary>
        DoNotCompile,
        /// <summary>
        /// Enables migration scripts.
        /// </summary>
        EnableMigrations,
        /// <summary>
        /// The Ignore options below each remove one kind of difference from comparison.
        /// </summary>
        IgnoreCase,
        IgnoreWhitespace,
        IgnoreDoubleQuotes,
        IgnoreSQLComments,
        IgnoreObjectComments,
        IgnoreConstraintNames,
        /// <summary>
        /// Sequence options let a sequence match even when the current value, step or bounds differ
        /// between databases.
        /// </summary>
        IgnoreSequenceCurrentValue,
        IgnoreSequenceIncrementBy,
        IgnoreSequenceMinValue,
        IgnoreSequenceMaxValue,
        IgnoreMviewStartWithValue,
        /// <summary>
        /// Ignores the parallel degree and instance settings.
        /// </summary>
        IgnoreParallel,
        /// <summary>
        /// Indicates to the retriever that it will not attempt to be smart
        /// when trying to build a dependency hierarchy for database objects. In this mode, 
        /// only a select group of object types will be considered.
        /// </summary>
        FastDependencies,
        /// <summary>
        /// Ignores any cross-schema dependencies. This is useful for external schemas which are not being compared.
        /// </summary>
        IgnoreCrossSchemaDependencies,
        /// <summary>
        /// Ignores all permission differences.
        /// </summary>
        IgnorePermissions,
        /// <summary>
        /// Ignores differences in object names.
        /// </summary>
        IgnoreObjectNames,
        /// <summary>
        /// Ignores all differences to supplemental log groups.
        /// </summary>
        IgnoreSupplementalLogGroups,
        /// <summary>
        /// Does <b>not</b> prefix object names in scripts with the target schema name.
        /// </summary>
        ExcludeTargetSchemaName,
        /// <summary>
        /// Does <b>not</b> prefix object names in scripts with the migration schema name.
        /// </summary>
        ExcludeMigrationSchemaName,
        /// <summary>
        /// Include a command in scripts that allows blank lines within statements.
        /// </summary>
        IncludeSetBlankLinesOn,
        /// <summary>
        /// Ignores where an external table's data is located.
        /// </summary>
        IgnoreExternalTableLocation,
        IgnoreLengthSemantics,
        IgnoreSystemPartitions,
        IgnoreLobStorage,
        /// <summary>
        /// Compares all <see cref="IStorage"/> options.
        /// </summary>
        IncludeAllStorage,
        /// <summary>
        /// Includes comparison of all storage compression attributes.
        /// </summary>
        IncludeStorageCompression,
        /// <summary>
        /// Storage options below each bring one group of storage values into comparison;
        /// IncludeAllStorage covers all of them.
        /// </summary>
        IncludeStorageExtents,
        IncludeDeferredSegments,
        IncludeStorageIniTrans,
        IncludeStorageLobs,
        IncludeStorageLogging,
        IncludeStoragePctFree,
        IncludeStorageTablespace,
        IncludeStoragePartitioning,
        IncludeStorageIlmPolicies,
        /// <summary>
        /// Includes comparison of table clustering; the last of the storage group that Options reads
        /// from IncludeAllStorage to here.
        /// </summary>
        IncludeStorageClustering,
        /// <summary>
        /// Skips checking that the schema exists.
        /// </summary>
        IgnoreCheckingSchemaExists,
        /// <summary>
        /// Includes <c>if exists</c> checking for all drop statements.
        /// </summary>
        IncludeIfExistsCheckingOnDrop,
        /// <summary>
        /// Adds SET DEFINE OFF to the output of the scripter.
        /// </summary>
        IncludeSetDefineOffToScripter
    }
}
