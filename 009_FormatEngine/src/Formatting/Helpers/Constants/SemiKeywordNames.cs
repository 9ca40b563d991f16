/*
 * Upper-case spellings of T-SQL words collected as string constants, so code can refer to each
 * word by name instead of repeating the literal. Each value is a single word with no spaces, with
 * underscores where T-SQL joins words, so one constant can be compared with one token's text.
 * Because the fields are const, their values are copied into every use at compile time, and their
 * order in the class has no effect.
 */
namespace Format.Engine.Formatting.Helpers.Constants
{
    /// <summary>
    /// Every value is upper case, while T-SQL source may use any case, so comparing one of these
    /// with raw token text needs a case-insensitive comparison or an upper-cased token; an ordinal
    /// match against lower-case input such as online would fail.
    /// </summary>
    internal static class SemiKeywordNames
    {
        public const string Activation = "ACTIVATION";
        public const string Action = "ACTION";
        public const string Active = "ACTIVE";
        public const string Address = "ADDRESS";
        public const string Affinity = "AFFINITY";
        public const string After = "AFTER";
        /// <summary>
        /// Entries are roughly alphabetical but not strictly, as At comes before Asymmetric here;
        /// since order has no effect, a new entry can go anywhere, but a search by eye should not
        /// rely on sorting.
        /// </summary>
        public const string At = "AT";
        public const string Asymmetric = "ASYMMETRIC";
        public const string Authentication = "AUTHENTICATION";
        /// <summary>
        /// Multi-word T-SQL options keep their underscores, so AutoCreateStatistics holds
        /// AUTO_CREATE_STATISTICS and does not equal text split into separate words.
        /// </summary>
        public const string AutoCreateStatistics = "AUTO_CREATE_STATISTICS";
        public const string Bypass = "BYPASS";
        public const string BrokerInstance = "BROKER_INSTANCE";
        public const string Certificate = "CERTIFICATE";
        public const string ChangeTracking = "CHANGE_TRACKING";
        public const string ColumnSet = "COLUMN_SET";
        public const string Concat = "CONCAT";
        public const string Conversation = "CONVERSATION";
        public const string Cookie = "COOKIE";
        public const string Credential = "CREDENTIAL";
        public const string DataConsistencyCheck = "DATA_CONSISTENCY_CHECK";
        public const string Decryption = "DECRYPTION";
        public const string DelayedDurability = "DELAYED_DURABILITY";
        public const string DirectoryName = "DIRECTORY_NAME";
        public const string Disable = "DISABLE";
        public const string Durability = "DURABILITY";
        public const string Enable = "ENABLE";
        public const string Encrypted = "ENCRYPTED";
        public const string Encryption = "ENCRYPTION";
        public const string EventRetentionMode = "EVENT_RETENTION_MODE";
        public const string Expand = "EXPAND";
        public const string Fast = "FAST";
        public const string FederatedServiceAccount = "FEDERATED_SERVICE_ACCOUNT";
        public const string Filegroup = "FILEGROUP";
        /// <summary>
        /// Some values join words without an underscore, matching the T-SQL spelling: FILESTREAM
        /// here, and likewise KEEPFIXED and OPENJSON, so the casing of the C# name does not tell
        /// where an underscore goes.
        /// </summary>
        public const string FileStream = "FILESTREAM";
        public const string Force = "FORCE";
        public const string Get = "GET";
        public const string Hash = "HASH";
        public const string IgnoreNonClusteredColumnStoreIndex = "IGNORE_NONCLUSTERED_COLUMNSTORE_INDEX";
        public const string Iif = "IIF";
        public const string Include = "INCLUDE";
        public const string Instead = "INSTEAD";
        public const string Keep = "KEEP";
        public const string KeepFixed = "KEEPFIXED";
        public const string Language = "LANGUAGE";
        public const string Lifetime = "LIFETIME";
        public const string Location = "LOCATION";
        public const string Log = "LOG";
        public const string Logon = "LOGON";
        public const string Loop = "LOOP";
        public const string Masked = "MASKED";
        /// <summary>
        /// MAX and MIN are also T-SQL function names; a constant carries only the spelling, not
        /// which use a token has.
        /// </summary>
        public const string Max = "MAX";
        public const string MaxDispatchLatency = "MAX_DISPATCH_LATENCY";
        public const string MemoryPartitionMode = "MEMORY_PARTITION_MODE";
        public const string Message = "MESSAGE";
        public const string MessageForwarding = "MESSAGE_FORWARDING";
        public const string Min = "MIN";
        public const string Mirror = "MIRROR";
        public const string MirrorAddress = "MIRROR_ADDRESS";
        public const string Modify = "MODIFY";
        public const string Move = "MOVE";
        public const string Name = "NAME";
        public const string Next = "NEXT";
        public const string NonTransactedAccess = "NON_TRANSACTED_ACCESS";
        public const string NoPerformanceSpool = "NO_PERFORMANCE_SPOOL";
        public const string Notification = "NOTIFICATION";
        public const string OldAccount = "OLD_ACCOUNT";
        public const string OldPassword = "OLD_PASSWORD";
        public const string Online = "ONLINE";
        public const string OpenJson = "OPENJSON";
        public const string Optimize = "OPTIMIZE";
        public const string Output = "OUTPUT";
        public const string Parameterization = "PARAMETERIZATION";
        public const string Partition = "PARTITION";
        /// <summary>
        /// PARTITION and PARTITIONS are separate values, and an exact comparison with one never
        /// matches the other; the same holds for MIRROR and MIRROR_ADDRESS, and for KEEP and
        /// KEEPFIXED.
        /// </summary>
        public const string Partitions = "PARTITIONS";
        public const string Partner = "PARTNER";
        public const string Password = "PASSWORD";
        public const string Pause = "PAUSE";
        public const string Period = "PERIOD";
        public const string PoisonMessageHandling = "POISON_MESSAGE_HANDLING";
        public const string Predicate = "PREDICATE";
        public const string PrimaryRole = "PRIMARY_ROLE";
        public const string PropertyDescription = "PROPERTY_DESCRIPTION";
        public const string PropertyIntId = "PROPERTY_INT_ID";
        public const string PropertySetGuid = "PROPERTY_SET_GUID";
        public const string QueryStore = "QUERY_STORE";
        public const string Range = "RANGE";
        public const string ReadWriteFilegroups = "READ_WRITE_FILEGROUPS";
        public const string Rebuild = "REBUILD";
        public const string Receive = "RECEIVE";
        public const string Recompile = "RECOMPILE";
        public const string Regenerate = "REGENERATE";
        public const string RemoteDataArchive = "REMOTE_DATA_ARCHIVE";
        public const string Reorganize = "REORGANIZE";
        public const string Replica = "REPLICA";
        public const string Resample = "RESAMPLE";
        public const string Resume = "RESUME";
        public const string Returns = "RETURNS";
        /// <summary>
        /// REMOVE sits after RETURNS, another break in the alphabetical order that has no effect on
        /// behaviour.
        /// </summary>
        public const string Remove = "REMOVE";
        public const string Robust = "ROBUST";
        public const string Role = "ROLE";
        public const string Sample = "SAMPLE";
        public const string Search = "SEARCH";
        public const string SecondaryRole = "SECONDARY_ROLE";
        public const string Seconds = "SECONDS";
        public const string Secret = "SECRET";
        public const string Send = "SEND";
        public const string Server = "SERVER";
        public const string ServiceName = "SERVICE_NAME";
        public const string Sparse = "SPARSE";
        public const string Split = "SPLIT";
        public const string Start = "START";
        public const string State = "STATE";
        public const string Stop = "STOP";
        public const string Symmetric = "SYMMETRIC";
        public const string SystemVersioning = "SYSTEM_VERSIONING";
        /// <summary>
        /// SYSTEM_VERSIONING and SYSTEM_TIME share the SYSTEM_ prefix, so only a whole-value
        /// comparison tells them apart.
        /// </summary>
        public const string SystemTime = "SYSTEM_TIME";
        public const string Timeout = "TIMEOUT";
        public const string Transfer = "TRANSFER";
        /// <summary>
        /// UNKNOWN is a T-SQL word like the others here, not a fallback value of this class.
        /// </summary>
        public const string Unknown = "UNKNOWN";
        public const string Using = "USING";
        public const string Validation = "VALIDATION";
        public const string Windows = "WINDOWS";
        public const string Witness = "WITNESS";
    }
}
