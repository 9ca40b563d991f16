/*
 * Gathers names shared by the migration code: the extended properties that record a database's
 * revision and its script locations, all sharing one prefix, plus a set of fixed string keys.
 */
using ZalriLio.Shared.SQL.ExecutionBlock;
using System;

namespace ZalriLio.DalbeBex.Engine.Migrations
{
	public static class MigrationsHelper
	{
		public const string SourceControlExtendedPropertyPrefix = "SQLSourceControl";

		/// <summary>
		/// Each name is the prefix, a space and a suffix, for example "SQLSourceControl Database
		/// Revision".
		/// </summary>
		public static string VersionExtendedPropertyName { get { return SourceControlExtendedPropertyPrefix + " Database Revision"; } }
		public static string ScriptFolderLocationExtendedPropertyName { get { return SourceControlExtendedPropertyPrefix + " Scripts Location"; } }
		public static string MigrationFolderLocationExtendedPropertyName { get { return SourceControlExtendedPropertyPrefix + " Migration Scripts Location"; } }

		/// <summary>
		/// Matches any name that starts with the prefix, ignoring case, so "sqlsourcecontrol
		/// scripts location" is ignored as well.
		/// </summary>
		public static bool IgnoreExtendedProperty(string propertyName)
		{
			return propertyName.StartsWith(SourceControlExtendedPropertyPrefix, StringComparison.OrdinalIgnoreCase);
		}

		public static IExecutionBlock GetExtendedPropertiesExecutionBlock(string version,
																		  ScriptsFolderLocation scriptFolderLocation,
																		  MigrationsV1FolderLocation migrationFolderLocation)
		{
		    // Creates a new block on each call, which GenerateExtendedProperties fills from the
		    // version and both locations.
		    var executionBlock = new ExecutionBlock();
            VersionedSynchronizationScripter.GenerateExtendedProperties(executionBlock, version, scriptFolderLocation, migrationFolderLocation);

			return executionBlock;
		}

		public const string MigrationsActionTitle = "CustomScript";

		public const string MigrationsSourceDrift = "SourceHasDrifted";
		public const string MigrationsLoadFailed = "MigrationsLoadFailed";
		public const string MigrationsRequiresProLicense = "MigrationsRequiresProLicense";
		public const string DriftDetectionNotPerformed = "DriftDetectionNotPerformed";
		public const string MigrationScriptsDetectedRequiresProLicense = "MigrationScriptsDetectedRequiresProLicense";
	}
}
