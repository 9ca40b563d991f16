/*
 * Models a database security policy that compares itself with another policy and scripts its own
 * creation, and writes CREATE ASSEMBLY text from a CLR assembly's first file. Also peeks one byte
 * of a binary reader to tell a string from a version flag, loads a database model from a scripts
 * folder, and holds small immutable values for names, feature counts, timings and repository
 * locations. Folder loading runs in a fixed order: resolve options, the file list and database
 * information, initialize the database, parse and populate from scripts, read metadata files, then
 * return the parser's cache result. Both location types compare by their Xml string, and the
 * provider extensions turn any thrown exception into a false result.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Linq.Expressions;
using System.Text;
using System.Threading;
using ZalriLio.DalbeBex.Engine;
using ZalriLio.DalbeBex.Engine.Deployment.SyncScriptGeneration;
using ZalriLio.DalbeBex.Engine.Deployment.SyncScriptGeneration.SqlScriptStatements;
using ZalriLio.DalbeBex.Engine.Model.SqlServerVersioning;
using ZalriLio.DalbeBex.Engine.ReadFromFolder;
using ZalriLio.DalbeBex.Engine.ReadFromFolder.Cache;
using ZalriLio.DalbeBex.Engine.ReadFromFolder.DatabaseProject;
using ZalriLio.DalbeBex.Engine.Registration.ReadFromFolder;

namespace ZalriLio.DalbeBex.Engine.Model.DatabaseObjects.Security.SecurityPolicies
{
    /// <summary>
    /// A policy's ID doubles as its SysobjectID, and two policies count as equal only when
    /// CompareWith reports no difference between them.
    /// </summary>
    public class SecurityPolicy : SchemaObjectWithAuthorization, ISqlComparable, ISysobjectIdentifiable, IDatabaseObject, ZalriLio.Shared.ComparisonInterfaces.TSql.ITSqlObject, ZalriLio.DalbeBex.Engine.Deployment.SyncScriptGeneration.ICanExistenceCheck
	{
		public bool State { get; private set; }

		public bool NotForReplication { get; private set; }

		public List<SecurityPredicate> SecurityPredicates { get; private set; }

		public override ObjectType ObjectType
		{
			get
			{
				return ObjectType.SecurityPolicy;
			}
		}

		/// <summary>
		/// All arguments are stored by reference, so the predicate list, extended properties and
		/// permissions stay shared with the caller and later changes to them show up here.
		/// </summary>
		public SecurityPolicy(Database database, string owner, string name, string authorization, bool state, bool notForReplication, List<SecurityPredicate> securityPredicates, ExtendedProperties extendedProperties, Permissions permissions, int sysobjectID)
		{
			this.Database = database;
			this.Owner = owner;
			this.Name = name;
			this.Authorization = authorization;
			this.State = state;
			this.NotForReplication = notForReplication;
			this.SecurityPredicates = securityPredicates;
			this.ExtendedProperties = extendedProperties;
			this.Permissions = permissions;
			this.ID = sysobjectID;
		}

		public override bool Equals(IDatabaseObject targetObject, ComparisonContext context)
		{
			// A target that is null or not a SecurityPolicy gives false; because CompareWith is an
			// iterator, Any stops at the first difference and skips the remaining comparisons.
			SecurityPolicy securityPolicy = targetObject as SecurityPolicy;
			return securityPolicy != null && !this.CompareWith(securityPolicy, context).Any<EqualityDifference>();
		}

		public override Regions ScriptObject(SqlSetOptions sqlSetOptions, Options options, IFeatureChecker targetFeatures)
		{
			// The CREATE statement is generated without existence checks, while the authorization,
			// permission and extended property regions below still receive the caller's full
			// options.
			Options createOptions = options.Except(new Options[]
			{
				Options.ObjectExistenceChecks
			});
			DeploymentScriptSqlGenerator deploymentScriptSqlGenerator = new DeploymentScriptSqlGenerator(createOptions, this.Database.GetSupportedFeatures());
			Regions regions = new Regions();
			// The CREATE text ends with a GO separator, so the regions added after it run in their
			// own batches.
			regions.Add(new Region("Security policy", deploymentScriptSqlGenerator.SqlFor(new CreateSecurityPolicyStatement(this, null)) + "\nGO\n"));
			regions.AddRange(base.GetAlterAuthRegion(options, targetFeatures));
			regions.AddRange(this.Permissions.ScriptObjectPermissions(options, targetFeatures));
			regions.AddRange(this.ExtendedProperties.GetRegion(options, targetFeatures));
			return regions;
		}

		public IEnumerable<EqualityDifference> CompareWith(ISqlComparable obj, ComparisonContext context)
		{
			// The cast throws InvalidCastException for any other object type, unlike Equals, which
			// returns false; a null argument fails only once the iterator is enumerated and reads
			// target.Name.
			return this.CompareWith((SecurityPolicy)obj, context);
		}

		/// <summary>
		/// Differences are yielded lazily and in a fixed order: name, owner, authorization, state,
		/// not-for-replication, predicate count, predicates, permissions, then extended properties.
		/// The name comparison depends on the options, whereas the owner uses plain ordinal
		/// equality.
		/// </summary>
		internal IEnumerable<EqualityDifference> CompareWith(SecurityPolicy target, ComparisonContext context)
		{
			Options options = context.Options;
			if (!Utils.IdenticalStrings(this.Name, target.Name, options))
			{
				yield return this.Difference<string>((SecurityPolicy x) => x.Name, target);
			}
			if (this.Owner != target.Owner)
			{
				yield return this.Difference<string>((SecurityPolicy x) => x.Owner, target);
			}
			if (!this.AuthorizationEquals(target, options))
			{
				yield return this.Difference<string>((SecurityPolicy x) => x.Authorization, target);
			}
			if (this.State != target.State)
			{
				yield return this.Difference<bool>((SecurityPolicy x) => x.State, target);
			}
			if (this.NotForReplication != target.NotForReplication)
			{
				yield return this.Difference<bool>("Not for replication", (SecurityPolicy x) => x.NotForReplication, target);
			}
			// A count mismatch is reported once for the whole list, in addition to whatever the
			// per-predicate comparison below reports.
			if (this.SecurityPredicates.Count != target.SecurityPredicates.Count)
			{
				yield return this.Difference<List<SecurityPredicate>>("Security predicates", (SecurityPolicy x) => x.SecurityPredicates, target);
			}
			// Each predicate is keyed by the tuple of table name, predicate type and block DML
			// operation, and CompareLists uses that key to relate items of the two lists.
			foreach (EqualityDifference equalityDifference in ListComparisonUtils.CompareLists<SecurityPredicate, System.Tuple<string, PredicateType, BlockDmlOperation>>(this.SecurityPredicates, target.SecurityPredicates, (SecurityPredicate x) => new System.Tuple<string, PredicateType, BlockDmlOperation>(x.TableName, x.PredicateType, x.BlockDmlOperation), "Security predicate", context))
			{
				// Nested predicate, permission and extended property differences are each wrapped
				// with this policy and the target as context.
				yield return EqualityDifferenceFactory.AddContext<SecurityPolicy>(equalityDifference, this, target);
			}
			foreach (EqualityDifference equalityDifference2 in this.Permissions.CompareWith(target.Permissions, context))
			{
				yield return EqualityDifferenceFactory.AddContext<SecurityPolicy>(equalityDifference2, this, target);
			}
			foreach (EqualityDifference equalityDifference3 in ExtendedProperties.CompareWith(this.ExtendedProperties, target.ExtendedProperties, context))
			{
				yield return EqualityDifferenceFactory.AddContext<SecurityPolicy>(equalityDifference3, this, target);
			}
			yield break;
		}

		/// <summary>
		/// Used for the unlabelled property differences (name, owner, authorization, state); the
		/// result gets context without the "Security policy" label that the overload below adds.
		/// </summary>
		private EqualityDifference Difference<T>(Expression<Func<SecurityPolicy, T>> propertyAccessorExpression, SecurityPolicy other)
		{
			return EqualityDifferenceFactory.AddContext<SecurityPolicy>(EqualityDifferenceFactory.Difference<SecurityPolicy, T>(propertyAccessorExpression, this, other), this, other);
		}

		/// <summary>
		/// Used where the property needs a readable display name; the result is routed through
		/// AddContext, which attaches the "Security policy" label.
		/// </summary>
		private EqualityDifference Difference<T>(string name, Expression<Func<SecurityPolicy, T>> expr, SecurityPolicy other)
		{
			return this.AddContext(EqualityDifferenceFactory.Difference<SecurityPolicy, T>(name, expr, this, other), other);
		}

		private EqualityDifference AddContext(EqualityDifference diff, SecurityPolicy other)
		{
			return EqualityDifferenceFactory.AddContext<SecurityPolicy>(diff, "Security policy", this, other);
		}

		/// <summary>
		/// Returns the ID set from the constructor's sysobjectID argument.
		/// </summary>
		public int SysobjectID
		{
			get
			{
				return this.ID;
			}
		}
	}
}

namespace ZalriLio.DalbeBex.Engine.Model.DatabaseObjects.Programmability.Assemblies
{
    /// <summary>
    /// Contains the functionality to generate script to create a CLR assembly on a server
    /// </summary>
    internal class AssemblySqlGenerator
    {
        /// <summary>
        /// The assembly whose name, owner, first file and permission set feed the generated script.
        /// </summary>
        private readonly ClrAssembly m_ClrAssembly;

        public AssemblySqlGenerator(ClrAssembly clrAssembly)
        {
            m_ClrAssembly = clrAssembly;
        }

        /// <summary>
        /// Produces "--Assembly", CREATE ASSEMBLY, AUTHORIZATION, FROM and WITH PERMISSION_SET in
        /// that order, using only the first file; First throws InvalidOperationException when Files
        /// is empty.
        /// </summary>
        public string GetSqlCoreAssembly()
		{
			// The initial capacity is three times the file's byte count plus 1024; for example, a
			// 1,000-byte file reserves 4,024 characters.
			StringBuilder stringBuilder = new StringBuilder(m_ClrAssembly.Files.First<ClrFile>().Contents.Length * 3 + 1024);
			stringBuilder.Append("--Assembly ");
			stringBuilder.Append(m_ClrAssembly.CLRName);
			stringBuilder.Append("\r\nCREATE ASSEMBLY ");
			stringBuilder.Append(m_ClrAssembly.QualifiedName);
			// Only the owner is wrapped in square brackets here, while QualifiedName is appended
			// exactly as given.
			stringBuilder.Append("\r\nAUTHORIZATION [");
			stringBuilder.Append(m_ClrAssembly.Owner);
			stringBuilder.Append("]\r\nFROM ");
			// The binary contents are written straight into the same builder rather than returned
			// as a separate string.
			SqlScriptsHelper.SQLBinaryWithLinebreaks(m_ClrAssembly.Files.First<ClrFile>().Contents, stringBuilder);
			stringBuilder.Append("\r\nWITH PERMISSION_SET=");
			stringBuilder.Append(m_ClrAssembly.PermissionSet);
			return stringBuilder.ToString();
		}
    }

    internal static class NullableBinaryReaderExtensions
    {
        /// <summary>
        /// Marker byte compared against the next byte of the stream.
        /// </summary>
        public const byte BackwardsCompatibilityVersionFlag = 0xff;

        /// <summary>
        /// Requires a seekable stream and throws InvalidOperationException before reading anything
        /// otherwise. When the next byte is not 0xff it returns true and steps back one byte so the
        /// caller reads the string from its start; when it is 0xff it returns false and leaves the
        /// byte consumed.
        /// </summary>
        public static bool IsNextItemAString(this NullableBinaryReader reader)
        {
            var stream = reader.BaseStream;

            if (!stream.CanSeek)
                throw new InvalidOperationException("Non-seekable stream being used");

            var nextByte = reader.ReadByte();
            var result = nextByte != BackwardsCompatibilityVersionFlag;

            if (result)
                stream.Seek(-1, SeekOrigin.Current);

            return result;
        }
    }
}

namespace ZalriLio.DalbeBex.Engine.Model.DatabaseObjects.DatabaseFromFolderPopulator
{
    /// <summary>
    /// Builds a Database model from a scripts folder, using the registration information for
    /// options, file list and database info, and the cache for parsing.
    /// </summary>
    public class DatabaseFromFolderPopulator : IDatabaseFromFolderPopulator
    {
        private readonly ScriptRegistrationInformation m_ScriptRegistrationInfo;
        private readonly IReadFromFolderCache m_Cache;

        public DatabaseFromFolderPopulator(
            ScriptRegistrationInformation scriptRegistrationInfo,
            IReadFromFolderCache cache)
        {
            m_ScriptRegistrationInfo = scriptRegistrationInfo;
            m_Cache = cache;
        }

        /// <summary>
        /// Steps must stay in this order, because options come from the folder and the file list
        /// and database info depend on them before the database is initialized and populated.
        /// </summary>
        public CacheResult Populate(string path, CancellationToken cancellationToken)
        {
            // An empty path is rejected the same way as null, with ArgumentNullException.
            if (string.IsNullOrEmpty(path))
                throw new ArgumentNullException("path", "Path is not set.");

            EngineLogger.Engine.LogInformation(
                message: "Register folder start: {0}",
                args: new object[] {path});

            var directory = new DirectoryInfo(path);

            // Options stored in the folder are combined with the registration options, and the
            // result drives both the file selection and the initialization.
            var options = OptionsExtensions.WithOptionsFromFolder(m_ScriptRegistrationInfo.Options, path);
            var filesToUse = GetFilesToUse(directory, options, m_ScriptRegistrationInfo.FilesToUse);

            var dbInfo = GetDbInfo(path, m_ScriptRegistrationInfo.DBInfo);

            // The version and collation are logged after InitializeDatabaseFromFolder, so they
            // reflect the folder's settings.
            var database = m_ScriptRegistrationInfo.GetOriginalDatabase();
            database.InitializeDatabaseFromFolder(path, dbInfo, options);

            EngineLogger.Engine.LogInformation(
                message: "Script folder Database version: {0}",
                args: new object[] {database.MajorVersion.ToString()});
            EngineLogger.Engine.LogInformation(
                message: "Script folder Database collation: {0}",
                args: new object[] {database.Collation});
            var cacheResult = PopulateFromFolder(database, directory, dbInfo, options, filesToUse, m_Cache, cancellationToken);

            EngineLogger.Engine.LogInformation(
                message: "Register folder finished: {0}",
                args: new object[] {path});

            return cacheResult;
        }

        /// <summary>
        /// Returns the caller's list unchanged unless it is null, every SSDT-compatible option is
        /// enabled and a project loads from the folder. The result can therefore still be null, and
        /// Populate passes it on as is.
        /// </summary>
        private static IEnumerable<string> GetFilesToUse(DirectoryInfo path, Options options, IEnumerable<string> filesToUse)
        {
            DataToolsProject dataToolsProject;

            if (filesToUse == null
                && options.AreAllEnabled(Options.SsdtCompatibleOptions)
                && DataToolsProject.TryLoadFromFolder(path, out dataToolsProject))
            {
                var allProjectFiles = dataToolsProject.ProjectFiles.Concat(dataToolsProject.ClrFiles);
                // ToList forces the query to run now, so it does not run later against the project
                // disposed on the next line. Project and CLR files whose absolute path no longer
                // exists are dropped.
                filesToUse = allProjectFiles.Select(f => f.AbsolutePath).Where(File.Exists).ToList();
                dataToolsProject.Dispose();
            }

            return filesToUse;
        }

        /// <summary>
        /// Wires a parse-result populator, the script file set, a cache-aware parser and an
        /// ordering wrapper into one script-files populator, and returns the parser's cache result.
        /// </summary>
        private CacheResult PopulateFromFolder(
            Database database,
            DirectoryInfo path,
            ScriptDatabaseInformation dbinfo,
            Options options,
            IEnumerable<string> filesToUse,
            IReadFromFolderCache cache,
            CancellationToken cancellationToken)
        {
            DatabaseFromParseResultPopulator importer = new DatabaseFromParseResultPopulator(database, dbinfo, options);
            ScriptFiles scriptFiles = new ScriptFiles(dbinfo, database.ScriptFolderPath);
            var parseResultFilter = new ConcurrentScriptFileParser(dbinfo, cache, database);
            // One core is left free, but the value never drops below one; for example, 8
            // processors give 7 and 1 processor gives 1.
            int dop = Math.Max(1, Environment.ProcessorCount - 1);
            var scriptParseResults = new OrderedScriptFileParser(parseResultFilter, dop, cancellationToken);
            var databaseFromScriptFilesPopulator = new DatabaseFromScriptFilesPopulator(database, dbinfo, cache, scriptFiles, importer, scriptParseResults);
            // If the folder is not a valid scripts folder, default objects, script population and
            // freezing are skipped, but metadata files are still read and a cache result is still
            // returned.
            if (databaseFromScriptFilesPopulator.DatabaseIsValidScriptsFolder())
            {
                // Default objects are added before the scripts, and the model is frozen only after
                // every file has been processed.
                databaseFromScriptFilesPopulator.AddDefaultObjects();
                databaseFromScriptFilesPopulator.Populate(filesToUse);
                databaseFromScriptFilesPopulator.Freeze();
            }
            database.PopulateFromMetadataFiles(path);
            return parseResultFilter.CacheResult;
        }

        /// <summary>
        /// A caller-supplied dbinfo always wins over the folder's own file, which is still read. On
        /// a load error, ThrowOnError throws only when the Error bit is set. Otherwise the error is
        /// logged, and the call throws only if no dbinfo was given; for example, a failed load with
        /// a caller dbinfo logs the error and returns that dbinfo.
        /// </summary>
        private static ScriptDatabaseInformation GetDbInfo(string path, ScriptDatabaseInformation dbinfo)
        {
            ScriptDatabaseInformation scriptDatabaseInformation;
            FolderInformationErrors error;
            if (!FolderUtils.TryLoadScriptDatabaseInfomation(path, out scriptDatabaseInformation, out error))
            {
                ThrowOnError(error);
                EngineLogger.Engine.LogError("Error while reading folder xml file", new object[0]);
                if (dbinfo == null)
                {
                    throw new ArgumentNullException("dbinfo", "DBInfo is not set, and the specified scripts folder does not contain the necessary information either.");
                }
            }
            return dbinfo ?? scriptDatabaseInformation;
        }

        /// <summary>
        /// Picks a message from the first matching flag in the order checked, and falls back to the
        /// enum's ToString text. The message is chosen whatever the flags, but an exception is
        /// thrown only when the Error bit is set.
        /// </summary>
        private static void ThrowOnError(FolderInformationErrors fir)
        {
            string message = fir.ToString();
            if ((fir & FolderInformationErrors.PathNotFound) != FolderInformationErrors.OK)
            {
                message = "This folder does not exist";
            }
            else if ((fir & FolderInformationErrors.Unauthorized) != FolderInformationErrors.OK)
            {
                message = "Access to this folder is denied";
            }
            else if ((fir & FolderInformationErrors.NotSupported) != FolderInformationErrors.OK)
            {
                message = "The format of this path is not supported";
            }
            else if ((fir & FolderInformationErrors.IOException) != FolderInformationErrors.OK)
            {
                message = "The contents of this folder could not be read";
            }
            else if ((fir & FolderInformationErrors.PathNotFound) != FolderInformationErrors.OK)
            {
                message = "The specified path could not be opened";
            }
            if ((fir & FolderInformationErrors.Error) != FolderInformationErrors.OK)
            {
                throw new DalbeBexException(message);
            }
        }
    }
}

namespace ZalriLio.DalbeBex.Engine.Model.DatabaseObjects.Meta 
{
	/// <summary>
	/// Immutable wrapper around a server name string.
	/// </summary>
	public class ServerName
	{
		public ServerName(string name)
		{
			Name = name;
		}

		public string Name { get; }
	}

	/// <summary>
	/// Immutable wrapper around a database name string.
	/// </summary>
	public class DatabaseName
	{
		public DatabaseName(string databaseName)
		{
			Name = databaseName;
		}

		public string Name { get; }
	}

	/// <summary>
	/// Immutable counts of feature usage, stored as passed with no range checks, so zero and
	/// negative values are kept unchanged.
	/// </summary>
	public class SqlFeatureUsage
	{
		public SqlFeatureUsage(int stretchTables,
			int predicatedStretchTables,
			int inMemoryTables,
			int temporalTables,
			int columnMasterKeys,
			int columnEncryptionKeys,
			int nativelyCompiledUdfs,
			int alwaysEncryptedColumns,
			int graphTables,
			int nodeTables,
			int edgeTables)
		{
			StretchTables = stretchTables;
			PredicatedStretchTables = predicatedStretchTables;
			InMemoryTables = inMemoryTables;
			TemporalTables = temporalTables;
			ColumnMasterKeys = columnMasterKeys;
			ColumnEncryptionKeys = columnEncryptionKeys;
			NativelyCompiledUdfs = nativelyCompiledUdfs;
			AlwaysEncryptedColumns = alwaysEncryptedColumns;
			GraphTables = graphTables;
			NodeTables = nodeTables;
			EdgeTables = edgeTables;
		}

		
		public int StretchTables { get; }

		
		public int PredicatedStretchTables { get; }

		
		public int InMemoryTables { get; }

		
		public int TemporalTables { get; }

		
		public int ColumnMasterKeys { get; }

		
		public int ColumnEncryptionKeys { get; }

		
		public int NativelyCompiledUdfs { get; }

		
		public int AlwaysEncryptedColumns { get; }

		
		public int GraphTables { get; }

		public int NodeTables { get;  }

		public int EdgeTables { get; }
	}

	/// <summary>
	/// Immutable holder for a measured duration.
	/// </summary>
	internal class RegistrationTime
	{
		public RegistrationTime(TimeSpan duration)
		{
			Duration = duration;
		}

		public TimeSpan Duration { get; }
	}
}

namespace ZalriLio.DalbeBex.Engine.Migrations
{
    ///<summary>Union type for a migrations repo folder location</summary>
    public class RepositoryLocations
    {
        /// <summary>
        /// Both locations are stored as given, and nothing here checks which one is set or whether
        /// both are null.
        /// </summary>
        public RepositoryLocations(ScriptsFolderLocation scriptsLocation, MigrationsV1FolderLocation migrationsV1Location)
        {
            this.ScriptsLocation = scriptsLocation;
            this.MigrationsV1Location = migrationsV1Location;
        }
        /// <summary>This repo uses the 'scripts' architecture</summary>
        public ScriptsFolderLocation ScriptsLocation { get; }
        /// <summary>This repo uses the 'MigrationsV1' architecture</summary>
        public MigrationsV1FolderLocation MigrationsV1Location { get; }
    }

    /// <summary>Location of a folder using MigrationsV1 architecture</summary>
    public sealed class MigrationsV1FolderLocation : IEquatable<MigrationsV1FolderLocation>
    {
        /// <summary>
        /// Equality and hashing depend on Xml alone.
        /// </summary>
        public MigrationsV1FolderLocation(string xml)
        {
            Xml = xml;
        }

        public string Xml { get; }

        /// <summary>
        /// string.Equals with two strings compares ordinally, and two null Xml values count as
        /// equal.
        /// </summary>
        public bool Equals(MigrationsV1FolderLocation other)
        {
            if (other == null)
                return false;
            if (ReferenceEquals(this, other))
                return true;
            return string.Equals(Xml, other.Xml);
        }

        public override bool Equals(object obj)
        {
            if (obj == null)
                return false;
            if (ReferenceEquals(this, obj))
                return true;
            // Any object of another type is unequal; there is no == overload, so == between two
            // instances still compares references.
            return obj is MigrationsV1FolderLocation && Equals((MigrationsV1FolderLocation)obj);
        }

        /// <summary>
        /// A null Xml hashes to 0, matching the case where two null values compare equal.
        /// </summary>
        public override int GetHashCode()
        {
            return (Xml != null ? Xml.GetHashCode() : 0);
        }
    }

    /// <summary>Location of a folder using scripts architecture</summary>
    public sealed class ScriptsFolderLocation : IEquatable<ScriptsFolderLocation>
    {
        public ScriptsFolderLocation(string xml, string description)
        {
            Xml = xml;
            Description = description;
        }
        /// <summary>XML used to identify the location.</summary>
        public string Xml { get; }
        /// <summary>A user readable description for debugging.</summary>
        public string Description { get; }

        /// <summary>
        /// Description is ignored, and Xml is compared with invariant-culture rules rather than
        /// ordinally.
        /// </summary>
        public bool Equals(ScriptsFolderLocation other)
        {
            // The cast to object makes this a reference null check instead of calling the
            // overloaded == operator, which would lead back into Equals.
            if ((object)other == null)
                return false;
            if (ReferenceEquals(this, other))
                return true;
            return string.Equals(Xml, other.Xml, StringComparison.InvariantCulture);
        }

        public override bool Equals(object obj)
        {
            if (obj == null)
                return false;
            if (ReferenceEquals(this, obj))
                return true;
            return obj is ScriptsFolderLocation && Equals((ScriptsFolderLocation)obj);
        }

        public override int GetHashCode()
        {
            return (Xml != null ? Xml.GetHashCode() : 0);
        }

        /// <summary>
        /// The static object.Equals returns true when both are null and false when only one is;
        /// otherwise it calls the Equals(object) override.
        /// </summary>
        public static bool operator ==(ScriptsFolderLocation left, ScriptsFolderLocation right)
        {
            return Equals(left, right);
        }

        public static bool operator !=(ScriptsFolderLocation left, ScriptsFolderLocation right)
        {
            return !Equals(left, right);
        }
    }

    public static class SOCCompareLocationProviderExtensions
    {
        /// <summary>
        /// Any exception thrown by the provider is caught, which sets location to null and returns
        /// false instead of propagating.
        /// </summary>
        public static bool TryGetScriptsFolderLocation(this ISOCCompareLocationProvider socCompareLocationProvider, string xml, out ScriptsFolderLocation location)
        {
            try
            {
                location = socCompareLocationProvider.GetScriptsFolderLocation(xml);
                return true;
            }
            catch
            {
                location = null;
                return false;
            }
        }

        /// <summary>
        /// Works the same way for MigrationsV1 locations: a thrown exception becomes false with a
        /// null location.
        /// </summary>
        public static bool TryGetMigrationsV1FolderLocation(this ISOCCompareLocationProvider socCompareLocationProvider, string xml, out MigrationsV1FolderLocation location)
        {
            try
            {
                location = socCompareLocationProvider.GetMigrationsV1FolderLocation(xml);
                return true;
            }
            catch
            {
                location = null;
                return false;
            }
        }
    }

}
