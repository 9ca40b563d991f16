/*
 * Describes one migration script: its name, description, optional from and to versions, the
 * database objects it touches and the SQL it runs, plus its versioned serialization and the
 * comparers used to match scripts. Versions are set either by the internal constructors or, after
 * reading, in two steps. Deserialize stores them as VersionInfoRaw, and PostDeserializeFixup must
 * then turn them into VersionInfo through a location provider. The SQL body is not serialized
 * here; it lives behind the IScript in SQLScript, and equality, copying and execution all delegate
 * to it. MigrationScriptFromComparer orders scripts by numeric from version for the planner.
 */
using ZalriLio.Shared.SQL.ExecutionBlock;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using ZalriLio.Legacy.Serialization;
using ZalriLio.DalbeBex.Engine.SmartAssembly;

namespace ZalriLio.DalbeBex.Engine.Migrations
{
	[DoNotObfuscate]
	public class MigrationScript : IZalriLioSerializable
	{
		/// <summary>
		/// Raw versions read by Deserialize; they sit unused until PostDeserializeFixup resolves
		/// them, and until then FromVersion and ToVersion remain null.
		/// </summary>
		VersionInfoRaw m_FromVersionRaw;
		VersionInfoRaw m_ToVersionRaw;

		ReadOnlyObjectIdentifierCollection m_ObjectIdentifiers;

		public string Description { get; private set; }

		public static void AddTypes(XMLSerializeFormatter formatter)
		{
			formatter.AddType("MigrationScript", typeof(MigrationScript));
			formatter.AddType("VersionInfoRaw", typeof(VersionInfoRaw));
		}

		/// <summary>
		/// Neither this constructor nor the description-only one sets versions, name or
		/// identifiers, so VersionDefined is false afterwards.
		/// </summary>
		public MigrationScript() : this("")
		{
		}

		public MigrationScript(string description)
		{
			Description = description;
		}

		internal MigrationScript(string name, VersionInfo fromVersion, VersionInfo toVersion, IEnumerable<ObjectIdentifier> objectIdentifiers, IScript sqlScript, string description = "")
			: this(fromVersion, toVersion, description)
		{
			Name = name;
			// Copies the identifiers into a new list, so later changes to the caller's sequence do
			// not show through.
			m_ObjectIdentifiers = new ReadOnlyObjectIdentifierCollection(new List<ObjectIdentifier>(objectIdentifiers));
			SQLScript = sqlScript;
		}

		internal MigrationScript(string name, string fromVersion, string toVersion, IEnumerable<ObjectIdentifier> objectIdentifiers, IScript sqlScript, string description = "")
			: this(fromVersion, toVersion, description)
		{
			Name = name;
			m_ObjectIdentifiers = new ReadOnlyObjectIdentifierCollection(new List<ObjectIdentifier>(objectIdentifiers));
			SQLScript = sqlScript;
		}

		/// <summary>
		/// Both strings become VersionInfo values with no script folder location.
		/// </summary>
		internal MigrationScript(string fromVersion, string toVersion, string description = "")
			: this(VersionInfo.FromVersionString(fromVersion, null), VersionInfo.FromVersionString(toVersion, null), description)
		{
		}

		internal MigrationScript(VersionInfo fromVersion, VersionInfo toVersion, string description = "")
		{
			AssertValidInput(fromVersion, toVersion);
			FromVersion = fromVersion;
			ToVersion = toVersion;
			Description = description;
		}

		/// <summary>
		/// Versions must be given both or neither, and a pair that is equal under the VersionInfo
		/// == operator, such as 4 and 4, is also rejected with ArgumentException.
		/// </summary>
		private static void AssertValidInput(VersionInfo fromVersion, VersionInfo toVersion)
		{
			if ((fromVersion == null && toVersion != null) || (fromVersion != null && toVersion == null))
				throw new ArgumentException();

			if (fromVersion != null && fromVersion == toVersion)
				throw new ArgumentException();
		}

		public IScript SQLScript { get; set; }

		/// <summary>
		/// Short-circuits in order, so the SQL bodies, which may be read from disk, are compared
		/// last.
		/// </summary>
		public bool ContentEquals(MigrationScript other)
		{
			return
				Name == other.Name &&
				Description == other.Description &&
				FromVersion == other.FromVersion &&
				ToVersion == other.ToVersion &&
				m_ObjectIdentifiers.ContentEquals(other.m_ObjectIdentifiers) &&
				SQLScript.ContentEquals(other.SQLScript);
		}

		/// <summary>
		/// Needs both versions to be set; returns true only when the folder location of each end is
		/// among the given ones.
		/// </summary>
		public bool StartsAndEndsInOneOf(IEnumerable<ScriptsFolderLocation> socCompareLocations)
		{
			return socCompareLocations.Contains(FromVersion.ScriptFolderLocation) && socCompareLocations.Contains(ToVersion.ScriptFolderLocation);
		}

		public string Name { get; private set; }

		public bool VersionDefined
		{
			get
			{
				// Flags, through Aver, a script that has one version set and not the other.
				Aver.Equals(FromVersion != null, ToVersion != null, "Inconsistent internal state");

				return FromVersion != null;
			}
		}

		public VersionInfo FromVersion { get; private set; }

		public VersionInfo ToVersion { get; private set; }

		public ReadOnlyCollection<ObjectIdentifier> ObjectIdentifiers
		{
			get { return m_ObjectIdentifiers; }
		}

		public IExecutionBlock GetExecutionBlock()
		{
			return SQLScript.GetExecutionBlock();
		}

		public void CopySqlTo(MigrationScript targetScript)
		{
			targetScript.SQLScript.CopyFrom(SQLScript);
		}

		public void CopySqlTo(string targetPath)
		{
			SQLScript.CopyTo(targetPath);
		}

		bool IZalriLioSerializable.Deserialize(int migrationScriptVersion, ISerializeFormatter formatter)
		{
			AddTypes(formatter);

			if (migrationScriptVersion == 1)
			{
				// This file format can no longer be used, but the name is read so that the
				// error tells the user which script cannot be used.
				Name = formatter.ReadString("Name");
				throw new InvalidStateException("The migration script \"{0}\" was created using an earlier version of SQL Compare, and is not compatible with this version.\r\n\r\nTo perform this migration, re-create the script using the current version.", Name);
			}

			if (migrationScriptVersion == 2)
			{
				Name = formatter.ReadString("Name");
				// Description is read as optional, so a script saved without it loads with an
				// empty description.
				Description = ReadAttributeOrDefault(formatter, "Description", string.Empty);
				m_FromVersionRaw = (VersionInfoRaw)formatter.ReadObject("FromVersion");
				m_ToVersionRaw = (VersionInfoRaw)formatter.ReadObject("ToVersion");
				m_ObjectIdentifiers = new ReadOnlyObjectIdentifierCollection(
					formatter.ReadList<ObjectIdentifier>("ObjectIdentifiers"));
			}
			else
			{
				// Any other version is logged; a version above 2 then throws
				// UnsupportedMigrationScriptVersionException, while 0 or below just returns false.
				EngineLogger.Engine.LogWarning("MigrationScript file format version {0} is not supported", migrationScriptVersion);
				ThrowOnScriptVersionGreaterThanDeserialiserVersion(migrationScriptVersion);
				return false;
			}

			return true;
		}

		private void ThrowOnScriptVersionGreaterThanDeserialiserVersion(int migrationScriptVersion)
		{
			if (migrationScriptVersion > SerializeVersion)
			{
				var message = string.Format("MigrationScript file format version {0} is not supported by deserializer version {1}", migrationScriptVersion, SerializeVersion);
				throw new UnsupportedMigrationScriptVersionException(message);
			}
		}

		private static string ReadAttributeOrDefault(ISerializeFormatter formatter, string attributeToRead, string defaultValue)
		{
			var attributeValue = formatter.ReadString(attributeToRead, true);
			return attributeValue ?? defaultValue;
		}

		public void PostDeserializeFixup(ISOCCompareLocationProvider locationProvider)
		{
			// Each raw version resolves its stored folder location through the provider; a missing
			// raw version leaves the property null.
			FromVersion = m_FromVersionRaw != null ? VersionInfo.FromVersionString(m_FromVersionRaw.Version, locationProvider.GetScriptsFolderLocation(m_FromVersionRaw.ScriptFolderLocation)) : null;
			ToVersion = m_ToVersionRaw != null ? VersionInfo.FromVersionString(m_ToVersionRaw.Version, locationProvider.GetScriptsFolderLocation(m_ToVersionRaw.ScriptFolderLocation)) : null;
		}

		void IZalriLioSerializable.Serialize(ISerializeFormatter formatter)
		{
			// Binds to the ISerializeFormatter overload, which registers the identifier list,
			// ObjectIdentifier and VersionInfoRaw types.
			AddTypes(formatter);

			formatter.Write("Name", Name);

			// A version that is not set is written as null.
			var fromVersion = FromVersion != null ? new VersionInfoRaw(FromVersion) : null;
			var toVersion = ToVersion != null ? new VersionInfoRaw(ToVersion) : null;
			formatter.Write("FromVersion", typeof(VersionInfoRaw), fromVersion, VersionInfoRaw.SerializableVersion);
			formatter.Write("ToVersion", typeof(VersionInfoRaw), toVersion, VersionInfoRaw.SerializableVersion);

			formatter.Write<ObjectIdentifier>("ObjectIdentifiers", new List<ObjectIdentifier>(m_ObjectIdentifiers));

			formatter.Write("Description", Description);
		}

		public static void AddTypes(ISerializeFormatter formatter)
		{
			formatter.AddType("ObjectIdentifiers", typeof(List<ObjectIdentifier>));
			formatter.AddType("ObjectIdentifier", typeof(ObjectIdentifier));
			formatter.AddType("VersionInfoRaw", typeof(VersionInfoRaw));
		}

		int IZalriLioSerializable.Version
		{
			get { return 2; }
		}

		/// <summary>
		/// The version Serialize writes under, which is 2; Deserialize compares incoming versions
		/// against it.
		/// </summary>
		private int SerializeVersion { get { return ((IZalriLioSerializable)this).Version; } }

		public class MetadataEqualityComparer : IEqualityComparer<MigrationScript>
		{
			public bool Equals(MigrationScript x, MigrationScript y)
			{
				// Names must match and both scripts must agree on whether versions are set; when
				// neither has versions, the names alone decide.
				var nameEquals = x.Name.Equals(y.Name);
				var versionEquals = x.VersionDefined.Equals(y.VersionDefined);

				if (!nameEquals || !versionEquals)
					return false;

				return !x.VersionDefined || x.FromVersion == y.FromVersion && x.ToVersion == y.ToVersion;
			}

			public int GetHashCode(MigrationScript obj)
			{
				// Hashes only the name, which every pair accepted by Equals shares, so hashing
				// stays consistent with Equals.
				return obj.Name.GetHashCode();
			}
		}

		public class ContentsAndMetadataEqualityComparer : IEqualityComparer<MigrationScript>
		{
			private readonly MetadataEqualityComparer m_MetadataComparer = new MetadataEqualityComparer();

			public bool Equals(MigrationScript x, MigrationScript y)
			{
				// Content is compared only after the metadata matches, and reusing the metadata
				// hash stays valid because content equality can only narrow the matches.
				return m_MetadataComparer.Equals(x, y) && x.ContentEquals(y);
			}

			public int GetHashCode(MigrationScript obj)
			{
				return m_MetadataComparer.GetHashCode(obj);
			}
		}
	}

	class MigrationScriptFromComparer : IComparer<MigrationScript>
	{
		private readonly bool m_Upgrade;

		public MigrationScriptFromComparer(bool upgrade)
		{
			m_Upgrade = upgrade;
		}

		/// <summary>
		/// Parses the version strings as long, so a non-numeric version throws FormatException.
		/// Upgrades sort by ascending from version and downgrades by descending: from versions 7,
		/// 3, 5 become 3, 5, 7 or 7, 5, 3.
		/// </summary>
		public int Compare(MigrationScript x, MigrationScript y)
		{
			if (!m_Upgrade)
				return long.Parse(y.FromVersion.Version).CompareTo(long.Parse(x.FromVersion.Version));

			return long.Parse(x.FromVersion.Version).CompareTo(long.Parse(y.FromVersion.Version));
		}
	}
}
