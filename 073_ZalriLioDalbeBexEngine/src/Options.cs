namespace ZalriLio.DalbeBex.Engine
{
    using System;
    using System.Collections.Generic;
    using System.Linq;

    /// <summary>
    /// An immutable set of <see cref="Option"/> values. Each option is the bit at its position in
    /// the Option enumeration, so a set of them fits in two 64-bit words.
    /// </summary>
    [ZalriLio.DalbeBex.Engine.SmartAssembly.DoNotObfuscateType]
    [Serializable]
    public struct Options : IEquatable<Options>
    {
        private readonly ulong m_Low;
        private readonly ulong m_High;

        private Options(ulong low, ulong high)
        {
            m_Low = low;
            m_High = high;
        }

        private Options(Option option)
        {
            int position = (int)option;
            m_Low = position < 64 ? 1UL << position : 0UL;
            m_High = position >= 64 ? 1UL << (position - 64) : 0UL;
        }

        public static readonly Options None = new Options(0UL, 0UL);

        public static readonly Options ForceColumnOrder = new Options(Option.ForceColumnOrder);
        public static readonly Options IgnoreFillFactor = new Options(Option.IgnoreFillFactor);
        public static readonly Options IgnorePermissions = new Options(Option.IgnorePermissions);
        public static readonly Options IgnoreWhiteSpace = new Options(Option.IgnoreWhiteSpace);
        public static readonly Options IgnoreBindings = new Options(Option.IgnoreBindings);
        public static readonly Options IgnoreQuotedIdentifiersAndAnsiNullSettings = new Options(Option.IgnoreQuotedIdentifiersAndAnsiNullSettings);
        public static readonly Options CaseSensitiveObjectDefinition = new Options(Option.CaseSensitiveObjectDefinition);
        public static readonly Options IgnoreExtendedProperties = new Options(Option.IgnoreExtendedProperties);
        public static readonly Options IgnoreFullTextIndexing = new Options(Option.IgnoreFullTextIndexing);
        public static readonly Options NoSQLPlumbing = new Options(Option.NoSQLPlumbing);
        public static readonly Options IgnoreCollations = new Options(Option.IgnoreCollations);
        public static readonly Options IgnoreComments = new Options(Option.IgnoreComments);
        public static readonly Options IgnoreIndexes = new Options(Option.IgnoreIndexes);
        public static readonly Options IgnoreKeys = new Options(Option.IgnoreKeys);
        public static readonly Options IgnoreChecks = new Options(Option.IgnoreChecks);
        public static readonly Options IgnoreTriggers = new Options(Option.IgnoreTriggers);
        public static readonly Options IncludeDependencies = new Options(Option.IncludeDependencies);
        public static readonly Options IgnoreInsteadOfTriggers = new Options(Option.IgnoreInsteadOfTriggers);
        public static readonly Options IgnoreFileGroups = new Options(Option.IgnoreFileGroups);
        public static readonly Options IgnoreIdentitySeedAndIncrement = new Options(Option.IgnoreIdentitySeedAndIncrement);
        public static readonly Options IgnoreWithNocheck = new Options(Option.IgnoreWithNocheck);
        public static readonly Options IgnoreConstraintNames = new Options(Option.IgnoreConstraintNames);
        public static readonly Options IgnoreStatistics = new Options(Option.IgnoreStatistics);
        public static readonly Options DoNotOutputCommentHeader = new Options(Option.DoNotOutputCommentHeader);
        public static readonly Options AddWithEncryption = new Options(Option.AddWithEncryption);
        public static readonly Options IgnoreSynonymDependencies = new Options(Option.IgnoreSynonymDependencies);
        public static readonly Options SeparateTriggers = new Options(Option.SeparateTriggers);
        public static readonly Options IgnoreOwners = new Options(Option.IgnoreOwners);
        public static readonly Options IgnoreQueueEventNotifications = new Options(Option.IgnoreQueueEventNotifications);
        public static readonly Options TargetIsPre2005 = new Options(Option.TargetIsPre2005);
        public static readonly Options UseClrUdtToStringForClrMigration = new Options(Option.UseClrUdtToStringForClrMigration);
        public static readonly Options ConsiderNextFilegroupInPartitionSchemes = new Options(Option.ConsiderNextFilegroupInPartitionSchemes);
        public static readonly Options IgnoreCertificatesAndCryptoKeys = new Options(Option.IgnoreCertificatesAndCryptoKeys);
        public static readonly Options IgnoreTriggerOrder = new Options(Option.IgnoreTriggerOrder);
        public static readonly Options IgnoreUsers = new Options(Option.IgnoreUsers);
        public static readonly Options IgnoreUserProperties = new Options(Option.IgnoreUserProperties);
        public static readonly Options DisableAndReenableDdlTriggers = new Options(Option.DisableAndReenableDdlTriggers);
        public static readonly Options IgnoreWithElementOrder = new Options(Option.IgnoreWithElementOrder);
        public static readonly Options IgnoreIndexLockProperties = new Options(Option.IgnoreIndexLockProperties);
        public static readonly Options IgnoreReplicationTriggers = new Options(Option.IgnoreReplicationTriggers);
        public static readonly Options IgnoreIdentityProperties = new Options(Option.IgnoreIdentityProperties);
        public static readonly Options IgnoreNotForReplication = new Options(Option.IgnoreNotForReplication);
        public static readonly Options TargetIsPre2008 = new Options(Option.TargetIsPre2008);
        public static readonly Options IgnoreDataCompression = new Options(Option.IgnoreDataCompression);
        public static readonly Options IgnoreDatabaseAndServerName = new Options(Option.IgnoreDatabaseAndServerName);
        public static readonly Options AddDatabaseUseStatement = new Options(Option.AddDatabaseUseStatement);
        public static readonly Options IgnoreSchemaObjectAuthorization = new Options(Option.IgnoreSchemaObjectAuthorization);
        public static readonly Options DecryptPost2kEncryptedObjects = new Options(Option.DecryptPost2kEncryptedObjects);
        public static readonly Options ForceSyncScriptGeneration = new Options(Option.ForceSyncScriptGeneration);
        public static readonly Options IgnoreStatisticsNorecompute = new Options(Option.IgnoreStatisticsNorecompute);
        public static readonly Options IgnoreSquareBrackets = new Options(Option.IgnoreSquareBrackets);
        public static readonly Options ThrowOnFileParseFailed = new Options(Option.ThrowOnFileParseFailed);
        public static readonly Options EnableDeployNow = new Options(Option.EnableDeployNow);
        public static readonly Options TargetIsSqlAzure = new Options(Option.TargetIsSqlAzure);
        public static readonly Options ObjectExistenceChecks = new Options(Option.ObjectExistenceChecks);
        public static readonly Options DropAndCreateInsteadOfAlter = new Options(Option.DropAndCreateInsteadOfAlter);
        public static readonly Options IgnoreMigrationScripts = new Options(Option.IgnoreMigrationScripts);
        public static readonly Options IgnoreTSQLT = new Options(Option.IgnoreTSQLT);
        public static readonly Options IgnoreSystemNamedConstraintNames = new Options(Option.IgnoreSystemNamedConstraintNames);
        public static readonly Options IgnoreInternallyUsedMicrosoftExtendedProperties = new Options(Option.IgnoreInternallyUsedMicrosoftExtendedProperties);
        public static readonly Options TargetIsPre2012 = new Options(Option.TargetIsPre2012);
        public static readonly Options InlineTableObjects = new Options(Option.InlineTableObjects);
        public static readonly Options WriteAssembliesAsDlls = new Options(Option.WriteAssembliesAsDlls);
        public static readonly Options InlineFulltextFields = new Options(Option.InlineFulltextFields);
        public static readonly Options ReadAsDataToolsPermissions = new Options(Option.ReadAsDataToolsPermissions);
        public static readonly Options WriteAsDataToolsPermissions = new Options(Option.WriteAsDataToolsPermissions);
        public static readonly Options InferTypeForSqlVariant = new Options(Option.InferTypeForSqlVariant);
        public static readonly Options UseSetStatementsInScriptDatabaseInfo = new Options(Option.UseSetStatementsInScriptDatabaseInfo);
        public static readonly Options ForbidDuplicateTableStorageSettings = new Options(Option.ForbidDuplicateTableStorageSettings);
        public static readonly Options IgnoreWithEncryption = new Options(Option.IgnoreWithEncryption);
        public static readonly Options CloneDatabaseLevelPropertiesForMigrations = new Options(Option.CloneDatabaseLevelPropertiesForMigrations);
        public static readonly Options UseMigrationsV2 = new Options(Option.UseMigrationsV2);
        public static readonly Options TargetIsPre2014 = new Options(Option.TargetIsPre2014);
        public static readonly Options NoTransactions = new Options(Option.NoTransactions);
        public static readonly Options NoErrorHandling = new Options(Option.NoErrorHandling);
        public static readonly Options IgnoreNocheckAndWithNocheck = new Options(Option.IgnoreNocheckAndWithNocheck);
        public static readonly Options AssumeAlreadyInTransaction = new Options(Option.AssumeAlreadyInTransaction);
        public static readonly Options UseCompatibilityLevel = new Options(Option.UseCompatibilityLevel);
        public static readonly Options IgnoreNullability = new Options(Option.IgnoreNullability);
        public static readonly Options IgnoreDataSyncSchema = new Options(Option.IgnoreDataSyncSchema);
        public static readonly Options NoAutoColumnMapping = new Options(Option.NoAutoColumnMapping);
        public static readonly Options IgnorePerformanceIndexes = new Options(Option.IgnorePerformanceIndexes);
        public static readonly Options NoDeploymentLogging = new Options(Option.NoDeploymentLogging);

        /// <summary>
        /// The options a comparison uses when the caller gives none (the value the command line
        /// stores as its default comparison options, read through the Option positions).
        /// </summary>
        public static readonly Options Default = IgnoreFillFactor.Plus(IgnoreWhiteSpace, IgnoreInsteadOfTriggers,
            IgnoreIdentitySeedAndIncrement, DisableAndReenableDdlTriggers, IgnoreIndexLockProperties,
            AddDatabaseUseStatement, ForceSyncScriptGeneration);

        /// <summary>
        /// The options switched on for a folder that is a data tools (database) project: permissions,
        /// table objects, full-text fields and assemblies are read and written the way such projects
        /// hold them.
        /// </summary>
        public static readonly Options SsdtCompatibleOptions = ReadAsDataToolsPermissions.Plus(WriteAsDataToolsPermissions,
            InlineTableObjects, InlineFulltextFields, WriteAssembliesAsDlls);

        public Options Plus(params Options[] options)
        {
            ulong low = m_Low, high = m_High;
            foreach (Options o in options)
            {
                low |= o.m_Low;
                high |= o.m_High;
            }
            return new Options(low, high);
        }

        public Options Except(params Options[] options)
        {
            ulong low = m_Low, high = m_High;
            foreach (Options o in options)
            {
                low &= ~o.m_Low;
                high &= ~o.m_High;
            }
            return new Options(low, high);
        }

        public Options SetOptions(Options options, bool enabled)
        {
            return enabled ? Plus(options) : Except(options);
        }

        /// <summary>True when every option of every argument is in this set.</summary>
        public bool AreAllEnabled(params Options[] options)
        {
            foreach (Options o in options)
            {
                if ((m_Low & o.m_Low) != o.m_Low || (m_High & o.m_High) != o.m_High)
                    return false;
            }
            return true;
        }

        /// <summary>True when this set shares at least one option with the arguments.</summary>
        public bool AreAnyEnabled(params Options[] options)
        {
            foreach (Options o in options)
            {
                if ((m_Low & o.m_Low) != 0 || (m_High & o.m_High) != 0)
                    return true;
            }
            return false;
        }

        public IEnumerable<Option> GetOptions()
        {
            foreach (Option option in Enum.GetValues(typeof(Option)).Cast<Option>().Distinct())
            {
                if (AreAllEnabled(new Options(option)))
                    yield return option;
            }
        }

        /// <summary>
        /// Parses the comma separated option names written by <see cref="ToString"/>; an unknown
        /// name throws.
        /// </summary>
        public static Options FromString(string text)
        {
            Options result = None;
            foreach (string part in text.Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries))
            {
                string name = part.Trim();
                if (name.Length == 0)
                    continue;
                result = result.Plus(new Options((Option)Enum.Parse(typeof(Option), name)));
            }
            return result;
        }

        public override string ToString()
        {
            return string.Join(", ", GetOptions().Select(o => o.ToString()).ToArray());
        }

        public static Options operator &(Options a, Options b)
        {
            return new Options(a.m_Low & b.m_Low, a.m_High & b.m_High);
        }

        public static Options operator |(Options a, Options b)
        {
            return new Options(a.m_Low | b.m_Low, a.m_High | b.m_High);
        }

        public static bool operator ==(Options a, Options b)
        {
            return a.Equals(b);
        }

        public static bool operator !=(Options a, Options b)
        {
            return !a.Equals(b);
        }

        public bool Equals(Options other)
        {
            return m_Low == other.m_Low && m_High == other.m_High;
        }

        public override bool Equals(object obj)
        {
            return obj is Options && Equals((Options)obj);
        }

        public override int GetHashCode()
        {
            return (m_Low ^ m_High).GetHashCode();
        }
    }
}
