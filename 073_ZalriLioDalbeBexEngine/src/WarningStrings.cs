/*
 * Defines warning titles as string constants, a small logging layer, and a permissions collection
 * for functions that drops write permissions on table-valued functions. Components get a
 * ComponentLogger from the static Logger. Each call formats its message and exception into one
 * text and hands it to a shared shim. The shim forwards that text, with the product name, to
 * whichever ILogger the static Logger holds at that moment. Because the shim reads that field on
 * every call, loggers created before Initialize or Clear follow the later setting. Until
 * Initialize is called, output goes to TraceLogger, which writes to System.Diagnostics.Trace only
 * for levels set in its Level flags.
 */
namespace ZalriLio.DalbeBex.Engine {
    [ZalriLio.DalbeBex.Engine.Attributes.DoNotDocument("This is a collection of resource strings")]
    public class WarningStrings {
        /// <summary>
        /// Every member is a const string, so its value is built into each calling assembly, and
        /// changing a text means rebuilding those callers. Several names map to the same text, so
        /// the name, not the text, tells which case raised a warning.
        /// </summary>
        public const System.String Refactoring_RewriteError = "Failed to rewrite object";
        public const System.String Refactoring_TS_Index_ClusteredToNonclustered = "Clustered index changed to nonclustered";
        public const System.String Refactoring_TS_Index_Drop = "Index drop";
        public const System.String Refactoring_TS_NoSharedColumn = "Must share column";
        public const System.String Refactoring_TS_SplitComputedColumn = "Split column";
        public const System.String Refactoring_TS_SharedXML = "XML Column";
        public const System.String Refactoring_TS_SharedLob = "Shared blob";
        public const System.String Refactoring_TS_SharedComputed = "Shared computed column";
        public const System.String Refactoring_TS_SharedGeography = "Shared geography";
        public const System.String Refactoring_TS_SharedGeometry = "Shared geometry";
        public const System.String Refactoring_TS_SecondaryTimestamp = "Secondary timestamp";
        public const System.String Refactoring_TS_SecondaryXML = "Secondary XML";
        public const System.String Refactoring_TS_SecondaryLob = "Secondary blob";
        public const System.String Refactoring_TS_SecondaryGeography = "Secondary geography";
        public const System.String Refactoring_TS_SecondaryGeometry = "Secondary geometry";
        public const System.String Refactoring_TS_SecondaryCLR = "Secondary CLR";
        public const System.String Refactoring_TS_MovedPartitioning = "Moved partitioning";
        public const System.String Refactoring_TS_Fulltext = "Column used in fulltext";
        public const System.String Refactoring_RewriteWarning = "Rewrite warning";
        public const System.String Refactoring_TS_NonNullColumn = "Non-null column";
        public const System.String TargetUnsupportedMessageType = "Message type not supported";
        public const System.String TargetUnsupportedContract = "Contract not supported";
        public const System.String TargetUnsupportedQueue = "Queue not supported";
        public const System.String TargetUnsupportedService = "Service not supported";
        public const System.String TargetUnsupportedRoute = "Route not supported";
        public const System.String TargetUnsupportedEventNotification = "Event notification not supported";
        public const System.String TargetUnsupportedFileGroupClause = "Filegroup clause not supported";
        public const System.String TargetUnsupportedServiceBinding = "Service binding not supported";
        public const System.String TargetUnsupportedSearchPropertyList = "Search Property List not supported";
        public const System.String TargetUnsupportedExtendedProperties = "Extended Property not supported";
        public const System.String TargetUnsupportedFiletable = "Filetable not supported";
        public const System.String WithAppend = "With Append";
        public const System.String TargetUnsupportedColumnstoreIndex = "Columnstore index not supported";
        public const System.String TargetUnsupportedColumnSet = "Column set not supported";
        public const System.String TargetUnsupportedClusteredColumnstoreIndex = "Clustered columnstore index not supported";
        public const System.String TargetUnsupportedLockEscalation = "Lock escalation not supported";
        public const System.String TargetUnsupportedUserType = "User defined type not supported";
        public const System.String TargetUnsupportedMemoryOptimizedUserDefinedTableTypes = "Memory optimized user defined type not supported";
        public const System.String TargetUnsupportedTableType = "User defined type table not supported";
        public const System.String TargetUnsupportedGraphTables = "Graph table not supported";
        public const System.String TargetUnsupportedStatisticIncremental = "Incremental statistics not supported";
        public const System.String TargetUnsupportedSparseField = "Sparse column not supported";
        public const System.String TargetUnsupportedTemporalHistoryRetentionPeriods = "History table retention period not supported";
        public const System.String TargetUnsupportedDataCompression = "Data compression not supported";
        public const System.String TargetUnsupportedMultiPartName = "Multi-part names not supported";
        public const System.String TargetUnsupportedUseStatement = "USE statement not supported";
        public const System.String FilegroupsForTables = "Non-standard filegroups";
        /// <summary>
        /// These TableRebuildDue names all carry the same title "Table rebuild", as do the later
        /// rebuild names. Because the values are equal, comparing a received title against any one
        /// of them matches all of them. The cause is known only where the constant is chosen.
        /// </summary>
        public const System.String TableRebuildDueToFilegroup = "Table rebuild";
        public const System.String TableRebuildDueToPartitioning = "Table rebuild";
        public const System.String TableRebuildDueToTextFilegroup = "Table rebuild";
        public const System.String TableRebuildDueColumnAlter = "Table rebuild";
        public const System.String TableRebuildDueIdentityAlter = "Table rebuild";
        public const System.String TableRebuildDueIdentityChange = "Table rebuild";
        public const System.String TableRebuildDueClrDependence = "Table rebuild";
        public const System.String TableRebuildDueColumnOrderChange = "Table rebuild";
        public const System.String TableRebuildDuePersistedReference = "Table rebuild";
        public const System.String TableRebuildDueTemporalPartitionColumn = "Table rebuild";
        public const System.String ClrTypeUnbindNotPossible = "Cannot unbind CLR type";
        public const System.String SchemaDrop = "Schema drop";
        public const System.String PartitionSchemeDrop = "Partition scheme drop";
        public const System.String UdtDrop = "User-defined type drop";
        /// <summary>
        /// Each Deps variant below has exactly the same text as its plain counterpart, so the two
        /// are told apart only by which constant the caller uses.
        /// </summary>
        public const System.String NondecryptableTrigger = "Trigger can not be decrypted";
        public const System.String NondecryptableDdlTrigger = "DDL trigger can not be decrypted";
        public const System.String NondecryptableFunction = "Function cannot be decrypted";
        public const System.String NondecryptableFunctionDeps = "Function cannot be decrypted";
        public const System.String NondecryptableView = "View cannot be decrypted";
        public const System.String NondecryptableViewDeps = "View cannot be decrypted";
        public const System.String NondecryptableProcedure = "Procedure cannot be decrypted";
        public const System.String NondecryptableProcedureDeps = "Procedure cannot be decrypted";
        public const System.String FunctionReturnTypeChange = "Function type changed";
        public const System.String CertificateCannotBeRecreated = "Certificate cannot be recreated";
        public const System.String SymmetricKeyCannotBeRecreated = "Symmetric key cannot be recreated";
        public const System.String SymmetricKeyCannotBeCompared = "Symmetric key cannot be compared";
        public const System.String AsymmetricKeyCannotBeRecreated = "Asymmetric key cannot be recreated";
        public const System.String XMLSchemaRebuildForTables = "XML schema collection rebuild";
        public const System.String XMLSchemaRebuildForNonTables = "XML schema collection rebuild";
        /// <summary>
        /// TableAddColumnNoDefaultNoNull and ColumnFieldNotNullNoDefault carry the same text, as do
        /// the two Corrupt Login and the two Invalid Cast titles, so matching by text can't tell
        /// them apart.
        /// </summary>
        public const System.String TableAddColumnNoDefaultNoNull = "No default value for column";
        public const System.String TableAddColumnNoNullWithDefault = "Default applied to null values";
        public const System.String UserWithCorruptLoginInSource = "Corrupt Login";
        public const System.String UserWithCorruptLoginInTarget = "Corrupt Login";
        public const System.String UserWithUnsyncableDiffs = "Invalid user properties";
        public const System.String RolesCreatePassword = "Default password for role";
        public const System.String FullTextMakeSureEnabled = "Need to enable full text search";
        public const System.String StatisticsCreate = "Statistics creation";
        public const System.String ColumnFieldTruncated = "Column will be truncated";
        public const System.String ColumnFieldNotNullDefault = "Column marked as NOT NULL";
        public const System.String ColumnFieldNotNullNoDefault = "No default value for column";
        public const System.String ColumnCastToNonSystemType = "Invalid Cast";
        public const System.String ColumnCastCannotDo = "Invalid Cast";
        public const System.String ColumnCastPrecisionLossableType = "Loss of precision or data";
        public const System.String FilegroupsForObjects = "Non-standard filegroups";
        public const System.String TargetUnsupportedDatatype = "Unsupported datatype";
        public const System.String UserDrop = "User drop";
        public const System.String PartitionFunctionDrop = "Drop partition function";
        public const System.String TableRebuildAddGraph = "Table rebuild";
        public const System.String TableRebuildRemoveGraph = "Table rebuild";
        public const System.String TableRebuildDueColumnSet = "Table rebuild";
        public const System.String TableRebuildDueFilestream = "Table rebuild";
        public const System.String TableRebuildDueToFilestreamFilegroup = "Table rebuild";
        public const System.String TargetUnsupportedFilestream = "Filestream not supported";
        public const System.String TargetUnsupportedFilteredIndex = "Filtered index not supported";
        public const System.String TargetUnsupportedFulltextStoplist = "Full text stoplist not supported";
        public const System.String TargetDatabaseUnsupportedNativelyCompiledFunctions = "Natively compiled functions not supported";
        public const System.String TableRebuildFieldsDropped = "Fields Dropped During Rebuild";
        public const System.String ChangeTrackingMakeSureEnabled = "Need to enable database change tracking";
        public const System.String TargetUnsupportedChangeTracking = "Change tracking not supported";
        public const System.String TableRebuildFieldsNullToDefault = "Converting null values to default values";
        public const System.String TableRebuildComputedColumnNotPreserved = "Computed column data not preserved";
        public const System.String TableColumnDropDataLoss = "Column drop";
        public const System.String TableDropDataLoss = "Table drop";
        public const System.String RetentionPeriodDataLoss = "Retention period shortened";
        public const System.String OwnerMappingsIgnored = "Owner mappings ignored";
        public const System.String TableMappingsIgnored = "Table mappings ignored";
        public const System.String MigrationsSourceDrift = "Source database has drifted";
        public const System.String SequenceRestarting = "Sequence restarting";
        public const System.String SourceHasDrifted = "Database is not identical to revision";
        public const System.String MigrationsLoadFailed = "Error retrieving migration scripts";
        public const System.String DriftDetectionNotPerformed = "Cannot verify source revision";
        public const System.String MigrationScriptsDetectedRequiresProLicense = "Migration scripts detected - SQL Compare Professional required";
        public const System.String MigrationsRequiresProLicense = "SQL Compare Professional required to use migration scripts";
        public const System.String FieldMappingBestMatch = "Columns were mapped automatically";
        public const System.String TargetServerMemoryOptimizedFileGroup = "Memory-optimized filegroup required";
        public const System.String TargetDatabaseUnsupportedMemoryOptimizedTables = "Memory-optimized tables not supported";
        public const System.String TargetDatabaseUnsupportedNativelyCompiledStoredProcedures = "Natively compiled stored procedures not supported";
        public const System.String LoginMayNotExistForUser = "Login may not exist";
        public const System.String StrongDependenciesNotDeployed = "Referenced objects not included";
        public const System.String TargetUnsupportedTypeIndex = "User types with indexes not supported";
        public const System.String PreviousFailedDeploymentDetected = "Target database includes recovered table";
        public const System.String SequenceValueWillBeRestarted = "Sequence value will be restarted";
        public const System.String DeploymentOfMemoryOptimizedObjectsInTransaction = "Deploying memory-optimized objects in transactions";
        public const System.String TargetUnsupportedSequence = "Sequence not supported";
        public const System.String NoTransactionsAndNoBackup = "Backup recommended (no transactions)";
        public const System.String StatisticIncrementalWithIgnoreFileGroups = "Deploying incremental statistics while ignoring partitions";
        public const System.String SelectiveXmlIndexesNotSupported = "Selective XML indexes not supported";
        public const System.String ObjectsMayDependOnFullTextIndex = "Full-text indexes can't be deployed in transactions";
        public const System.String TargetUnsupportedSecurityPolicy = "Security policy not supported";
        public const System.String DynamicDataMaskingNotSupported = "Dynamic data masking not supported";
        public const System.String MaskedDataInSource = "Deploying incomplete data";
        public const System.String StretchDatabaseMakeSureEnabled = "Need to enable Stretch Database";
        public const System.String TableRebuildDueAlterWithRemoteDataArchive = "Table rebuild";
        public const System.String TableRebuildDueRemoteDataArchiveRemoval = "Table rebuild";
        public const System.String TargetUnsupportedStretchDatabase = "Stretch Database not supported";
        /// <summary>
        /// Contains a CR LF pair, so the title shows as two lines. It has no format items and can
        /// be used as is, without String.Format.
        /// </summary>
        public const System.String MigrationsScriptsWillNotRunDueToEmptySource = "Previous deployments to the target database included migration scripts, but there are no migration scripts in the source.\r\nIf you intended to include migration scripts in the deployment, deploy directly from source control to include them.";
        /// <summary>
        /// A composite format string in which {1} names where earlier deployments went and {0}
        /// names the kind of source in use, so String.Format needs at least two arguments; with
        /// fewer it throws FormatException. For example, Format(text, "A", "B") yields "Previous
        /// deployments to this B included migration scripts, but a A is not...".
        /// </summary>
        public const System.String MigrationScriptsWillNotRunDueToSourceTypeFormat = "Previous deployments to this {1} included migration scripts, but a {0} is not a valid migration scripts source.\r\nTo deploy migration scripts to the target, deploy directly from source control, or from a local scripts folder.";
        /// <summary>
        /// Only {0} is used, naming the source, so a single format argument is enough.
        /// </summary>
        public const System.String MigrationScriptsWillNotRunOnMigrationsTargetDueToSourceTypeFormat = "The source {0} has had migration scripts deployed, but is not a valid migration scripts source.\r\nTo deploy migration scripts to the target, deploy directly from source control, or from a local scripts folder.";
        public const System.String MigrationsWillNotBeDeployed = "No migration scripts will be deployed";
        public const System.String TargetUnsupportedTemporalTables = "Temporal tables not supported";
        public const System.String NativelyCompiledFunctionDropSchemabinding = "Dependent natively compiled function";
        /// <summary>
        /// The lower-case names below keep their casing as identifiers. otherforeignfrom and
        /// otherforeignto share the title "Foreign keys".
        /// </summary>
        public const System.String otherforeignfrom = "Foreign keys";
        public const System.String otherforeignto = "Foreign keys";
        public const System.String circular = "Circular reference";
        public const System.String clr = "CLR column";
        public const System.String guidcomparisonkey = "GUID as comparison key";
        public const System.String exclude = "Column mapping excluded";
        public const System.String overflow = "Overflow";
        public const System.String rounding = "Rounding";
        public const System.String truncate = "Truncate";
        public const System.String xmlschema = "XML schema";
        public const System.String xmlconversion = "XML conversion";
        public const System.String collation = "Collation mismatch";
        public const System.String type = "Type mismatch";
        public const System.String updaterow = "Update row";
        public const System.String computed = "Computed column";
        public const System.String FieldTypeConversion = "Field type conversion";
        public const System.String addrow = "Add row";
        public const System.String deleterow = "Delete row";
        public const System.String targetisbackup = "Target is a backup";
        public const System.String multipletransactions = "Multiple transactions";
        public const System.String whereinexact = "WHERE inexact";
        public const System.String MigrationScript = "Migration Script";
        /// <summary>
        /// The public constructor lets instances be created, but every member is const and is
        /// reached through the type name.
        /// </summary>
        public WarningStrings() {}
    }
}
namespace ZalriLio.DalbeBex.Engine.Log {
    /// <summary>
    /// Tags every message with one component name and sends it through an IProductLogger. Each
    /// public method funnels into the four-parameter private Log, differing only in the level and
    /// in which of exception, message and arguments it supplies.
    /// </summary>
    public sealed class ComponentLogger {
        private readonly IProductLogger m_Logger;
        private readonly System.String m_CurrentComponent;
        /// <summary>
        /// Internal, so instances come from Logger.GetComponentLogger. A null component becomes an
        /// empty string, so the sink never receives null as the component. A null logger is kept
        /// and turns every call into a no-op.
        /// </summary>
        internal ComponentLogger(System.String currentComponent, IProductLogger logger)  {
            m_Logger = logger;
            m_CurrentComponent = currentComponent ?? "";
        }
        /// <summary>
        /// Overloads without args pass an empty array, so braces in message are written literally:
        /// LogError("set {x}") logs "set {x}" and throws no FormatException.
        /// </summary>
        public void LogError(System.String message)  {
            Log(LogLevel.Error, message);
        }
        /// <summary>
        /// With args, message is a composite format string. A placeholder past the last argument,
        /// such as "{1}" with one argument, makes String.Format throw FormatException out of this
        /// call. Passing no arguments, or a null array, skips formatting.
        /// </summary>
        public void LogError(System.String message, params System.Object[] args)  {
            Log(LogLevel.Error, message, args);
        }
        /// <summary>
        /// Logs only the exception: the message is empty, so the text becomes e.ToString() alone.
        /// </summary>
        public void LogError(System.Exception e)  {
            Log(LogLevel.Error, e);
        }
        public void LogError(System.Exception e, System.String message)  {
            Log(LogLevel.Error, e, message);
        }
        public void LogError(System.Exception e, System.String message, params System.Object[] args)  {
            Log(LogLevel.Error, e, message, args);
        }
        public void LogWarning(System.String message)  {
            Log(LogLevel.Warning, message);
        }
        public void LogWarning(System.String message, params System.Object[] args)  {
            Log(LogLevel.Warning, message, args);
        }
        public void LogWarning(System.Exception e)  {
            Log(LogLevel.Warning, e);
        }
        public void LogWarning(System.Exception e, System.String message)  {
            Log(LogLevel.Warning, e, message);
        }
        public void LogWarning(System.Exception e, System.String message, params System.Object[] args)  {
            Log(LogLevel.Warning, e, message, args);
        }
        public void LogInformation(System.String message)  {
            Log(LogLevel.Information, message);
        }
        public void LogInformation(System.String message, params System.Object[] args)  {
            Log(LogLevel.Information, message, args);
        }
        public void LogInformation(System.Exception e, System.String message)  {
            Log(LogLevel.Information, e, message);
        }
        public void LogInformation(System.Exception e, System.String message, params System.Object[] args)  {
            Log(LogLevel.Information, e, message, args);
        }
        public void LogDebug(System.String message)  {
            Log(LogLevel.Debug, message);
        }
        public void LogDebug(System.String message, params System.Object[] args)  {
            Log(LogLevel.Debug, message, args);
        }
        public void LogTrace(System.String message)  {
            Log(LogLevel.Trace, message);
        }
        public void LogTrace(System.String message, params System.Object[] args)  {
            Log(LogLevel.Trace, message, args);
        }
        public void LogTrace(System.Exception e, System.String message, params System.Object[] args)  {
            Log(LogLevel.Trace, e, message, args);
        }
        public void LogVerbose(System.String message)  {
            Log(LogLevel.Verbose, message);
        }
        private void Log(LogLevel level, System.String message)  {
            Log(level, (System.Exception) null, message, new System.Object[0]);
        }
        private void Log(LogLevel level, System.String message, params System.Object[] args)  {
            Log(level, (System.Exception) null, message, args);
        }
        private void Log(LogLevel level, System.Exception e)  {
            Log(level, e, System.String.Empty, new System.Object[0]);
        }
        private void Log(LogLevel level, System.Exception e, System.String message)  {
            Log(level, e, message, new System.Object[0]);
        }
        /// <summary>
        /// Builds the final text in a fixed order: a null message becomes empty, then args are
        /// formatted into it, then the exception is appended.
        /// </summary>
        private void Log(LogLevel level, System.Exception e, System.String message, params System.Object[] args)  {
            // Returning before any formatting means a bad format string throws only when a sink is
            // present.
            if (m_Logger == null) {
                return;
            }
            message = message ?? System.String.Empty;
            // Formatting happens only for a non-empty args array. For example, message "Saved {0}
            // rows" with args [3] gives "Saved 3 rows".
            System.String text = args != null && args.Length != 0 ? System.String.Format(message, args) : message;
            if (e != null) {
                // With text, the exception follows on a new line: "Saved 3 rows", then NewLine,
                // then e.ToString(). With empty text, as in the exception-only overloads,
                // e.ToString() stands alone without a leading newline.
                text = System.String.IsNullOrEmpty(text) ? e.ToString() : System.String.Format("{0}{1}{2}", text, System.Environment.NewLine, e);
            }
            // The component given at construction goes with every message, and the level is passed
            // through unchanged for the sink to filter.
            m_Logger.Log(level, m_CurrentComponent, text);
        }
    }
    /// <summary>
    /// Process-wide entry point: it holds one ILogger and one product name in static fields, shared
    /// by every ComponentLogger it hands out.
    /// </summary>
    public static class Logger {
        private static System.String s_ProductName;
        /// <summary>
        /// Each call returns a new ComponentLogger bound to the shared shim rather than to the
        /// current ILogger, so Initialize may run before or after this call. The Trace warning is
        /// written on every call made while s_Logger is a TraceLogger, as it is by default and
        /// after Clear.
        /// </summary>
        public static ComponentLogger GetComponentLogger(System.String component)  {
            if (s_Logger is TraceLogger) {
                System.Diagnostics.Trace.WriteLine(System.String.Format("Warning: {0} is using the default {1}. Use {0}.{2} to configure a custom logger.", "Logger", "TraceLogger", "Initialize"));
            }
            return new ComponentLogger(component, s_ComponentLoggerShim);
        }
        /// <summary>
        /// Replaces the sink for all existing and future component loggers. A null logger is
        /// accepted, and the shim then drops messages. The product name is passed to the logger
        /// with every message.
        /// </summary>
        public static void Initialize(ILogger logger, System.String productName)  {
            s_Logger = logger;
            s_ProductName = productName;
        }
        /// <summary>
        /// Installs a fresh TraceLogger but leaves s_ProductName as last set. The new instance's
        /// Level starts at the enum's zero value, so it writes nothing while Level keeps that
        /// value.
        /// </summary>
        public static void Clear()  {
            s_Logger = new TraceLogger();
        }
        /// <summary>
        /// Starts as a TraceLogger, so logging before Initialize has a target instead of null.
        /// GetComponentLogger warns while this field is still a TraceLogger.
        /// </summary>
        private static ILogger s_Logger = new TraceLogger();
        /// <summary>
        /// A single shim serves every ComponentLogger. It holds no state of its own and reads the
        /// static fields on each call.
        /// </summary>
        private static readonly Logger.ComponentLoggerShim s_ComponentLoggerShim = new Logger.ComponentLoggerShim();
        private class ComponentLoggerShim : IProductLogger {
            public void Log(LogLevel level, System.String component, System.String message)  {
                // Copies the static field once, so the null check and the call use the same
                // instance even if Initialize or Clear runs on another thread in between.
                ILogger logger = s_Logger;
                if (logger != null) {
                    logger.Log(level, s_ProductName, component, message);
                }
            }
        }
    }
    /// <summary>
    /// Default sink: writes each passing message to the System.Diagnostics.Trace listeners.
    /// productName is accepted but not written.
    /// </summary>
    internal class TraceLogger : ILogger, System.IDisposable {
        /// <summary>
        /// Holds no resources, so Dispose has nothing to release.
        /// </summary>
        public void Dispose()  {
        }
        /// <summary>
        /// Used as bit flags: a message is written when its level shares a bit with Level. As an
        /// auto-property it starts at the enum's zero value, under which the test is always zero
        /// and nothing is written.
        /// </summary>
        public LogLevel Level { get; set; }
        public void Log(LogLevel level, System.String productName, System.String component, System.String message)  {
            // For example, if Level has the Error and Warning bits set and each level is a
            // distinct bit, an Error message passes and a Debug message is dropped.
            if ((Level & level) != 0) {
                // The line is the level name, the component, a colon, then the message, for
                // example "Error Sync : timeout".
                System.Diagnostics.Trace.WriteLine(System.String.Format("{0} {1} : {2}", level, component, message));
            }
        }
    }
}
namespace ZalriLio.DalbeBex.Engine.DatabaseObjectCollections {
    /// <summary>
    /// Permission set attached to a Function. It refuses write-type permissions on table-valued
    /// functions and otherwise defers to Permissions.
    /// </summary>
    internal class FunctionPermissions : Permissions {
        /// <summary>
        /// The base constructor runs before this body, so Permissions receives the parent before
        /// ArgumentNotNull checks it. A null parent casts to a null IHasPermissions without error.
        /// </summary>
        internal FunctionPermissions(Function parent) : base(((IHasPermissions) parent))  {
            Aver.ArgumentNotNull<Function>(parent, "parent");
        }
        /// <summary>
        /// For a function whose FunctionType is Table, an Update, Insert or Delete permission
        /// returns without being stored and without error. Any other level, or any level on a
        /// function of another type, reaches base.Add. A null permission throws
        /// NullReferenceException when its level is read.
        /// </summary>
        public override void Add(Permission permission)  {
            PermissionLevel level = permission.PermissionLevel;
            if (ParentFunction.FunctionType == FunctionType.Table) {
                if (level == PermissionLevel.Update || level == PermissionLevel.Insert || level == PermissionLevel.Delete) {
                    return;
                }
            }
            base.Add(permission);
        }
        /// <summary>
        /// Casts the base class's Parent back to Function by way of object. If Parent is not a
        /// Function this throws InvalidCastException, and Add reads FunctionType through this
        /// property on every call.
        /// </summary>
        private Function ParentFunction {
            get {
                return (Function) (System.Object) Parent;
            }
        }
    }
}
