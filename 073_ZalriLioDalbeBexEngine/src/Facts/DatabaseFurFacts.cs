/*
 * Gathers facts about a Database into a dictionary of named values: source type, SQL Server
 * version details, non-system object counts per collection type, registration time,
 * text/ntext/image column use, optional SQL feature counts, the source-control location type, and
 * whether the script folder loads as an SSDT project. The public entry point catches any exception
 * and returns an object carrying the exception text instead. A null database yields a placeholder
 * with an "empty" entry. The return type is object so that all three shapes can be returned.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using ZalriLio.DalbeBex.Engine.Migrations;
using ZalriLio.DalbeBex.Engine.Model;
using ZalriLio.DalbeBex.Engine.Model.DatabaseObjects.Meta;
using ZalriLio.DalbeBex.Engine.ReadFromFolder.DatabaseProject;

namespace ZalriLio.DalbeBex.Engine.Facts
{
    public static class DatabaseFurFacts
    {
        public static object GetPropertiesForDatabase(Database database)
        {
            // Callers always get a value. For example, an unlisted DatabaseSource makes
            // GetDatabaseTypeString throw ArgumentOutOfRangeException, and that comes back here as
            // an object holding the exception text.
            try
            {
                return GetPropertiesForDatabaseInner(database);
            }
            catch (Exception exception)
            {
                return new
                {
                    exception = exception.ToString()
                };
            }
        }

        private static object GetPropertiesForDatabaseInner(Database database)
        {
            if (database == null)
            {
                return new
                {
                    empty = "empty"
                };
            }
            var objectCountByType = GetObjectCountByType(database);
            var metaData = database.GetMetadata<RegistrationTime>();
            var sqlFeatureUsage = database.GetMetadata<SqlFeatureUsage>();
            // total-object-count sums the per-type counts, so 3 tables and 2 views give 5. If
            // there is no RegistrationTime metadata, metaData?.Duration is null and
            // registration-duration becomes "unknown".
            var properties = new Dictionary<string, object>
            {
                {"type", GetDatabaseTypeString(database.DatabaseSource)},
                { "sql-server-build-number", database.SqlServerVersionInfo.Build.ToString() },
                { "compatability-level", database.SqlServerVersionInfo.CompatibilityLevel },
                { "is-azure", database.SqlServerVersionInfo.IsAzure },
                { "has-source-control-version", database.SourceControlInfo.Version != null },
                { "total-object-count", objectCountByType.Values.Sum() },
                { "object-count-by-type", objectCountByType },
                { "registration-duration",  TotalMillisOrUnknown(metaData?.Duration) },
                { "datatype-usage" , GetDatatypeUsage(database)},
            };
            // The sql-feature-usage key is added only when that metadata exists.
            if (sqlFeatureUsage != null)
            {
                properties.Add("sql-feature-usage", SummarizeSqlFeatureUsage(sqlFeatureUsage));
            }
            if (database.SourceControlInfo.ScriptFolderLocation != null)
            {
                // Only the runtime type name of the location object is recorded, not the location
                // itself.
                properties["source-control-location-type"] = database.SourceControlInfo.ScriptFolderLocation
                    .GetType()
                    .ToString();
            }
            if (database.ScriptFolderPath != null)
            {
                // Only the success flag of TryLoadFromFolder is kept; the loaded project is
                // discarded.
                var hasSsdtProject = DataToolsProject.TryLoadFromFolder(new DirectoryInfo(
                    database.ScriptFolderPath), out _);
                properties["has-ssdt-project"] = hasSsdtProject;
            }

            return properties;
        }

        private static Dictionary<string, object> SummarizeSqlFeatureUsage(SqlFeatureUsage sqlFeatureUsage)
        {
            return new Dictionary<string, object>
            {
                {"stretch-table-count", sqlFeatureUsage.StretchTables},
                {"predicated-stretch-table-count", sqlFeatureUsage.PredicatedStretchTables},
                {"inmemory-table-count", sqlFeatureUsage.InMemoryTables},
                {"temporal-table-count", sqlFeatureUsage.TemporalTables},
                {"column-master-key-count", sqlFeatureUsage.ColumnMasterKeys},
                {"column-encryption-key-count", sqlFeatureUsage.ColumnEncryptionKeys},
                {"natively-compiled-udfs", sqlFeatureUsage.NativelyCompiledUdfs},
                {"always-encrypted-columns", sqlFeatureUsage.AlwaysEncryptedColumns},
                {"graph-tables", sqlFeatureUsage.GraphTables},
                {"node-tables", sqlFeatureUsage.NodeTables},
                {"edge-tables", sqlFeatureUsage.EdgeTables},
            };
        }

        private static Dictionary<string, int> GetObjectCountByType(IDatabase database)
        {
            var result = new Dictionary<string, int>();

            // Every available collection type gets an entry, even when its count is zero. Add
            // throws if two types produce the same string.
            foreach (var objectCollection in ObjectCollections.AvailableObjectCollectionTypes)
            {
                var objectCount = database.GetObjectCollectionByType(objectCollection)
                    .Where(IsNotSystemObject)
                    .Count();
                result.Add(objectCollection.ToString(), objectCount);
            }

            return result;
        }

        private static bool IsNotSystemObject(IDatabaseObject obj)
        {
            // Objects that do not implement IIsSystemObject count as non-system.
            var systemObject = obj as IIsSystemObject;
            return systemObject == null || !systemObject.IsSystemObject;
        }

        private static string GetDatabaseTypeString(DatabaseSource source)
        {
            switch (source)
            {
                case DatabaseSource.Unknown:
                    return "unknown";
                case DatabaseSource.LiveDatabase:
                    return "live";
                case DatabaseSource.Snapshot:
                    return "snapshot";
                case DatabaseSource.ScriptFolder:
                    return "folder";
                case DatabaseSource.Backup:
                    return "backup";
                default:
                    // This reaches the caller as the exception object built by
                    // GetPropertiesForDatabase.
                    throw new ArgumentOutOfRangeException("source");
            }
        }

        private static object TotalMillisOrUnknown(TimeSpan? duration)
        {
            // Invariant culture fixes the decimal separator. For example, 1.5 seconds gives "1500"
            // and 1.25 ms gives "1.25" in any locale.
            return duration.HasValue
                ? duration.GetValueOrDefault().TotalMilliseconds.ToString(System.Globalization.CultureInfo.InvariantCulture)
                : "unknown";
        }

        private static object GetDatatypeUsage(Database database)
        {
            var containsTextNtextImageColumns = false;
            // Stops at the first Text, NText or Image column. The inner break leaves the column
            // loop, and the flag check below then leaves the table loop.
            foreach (var table in database.Tables)
            {
                foreach (var column in table.Fields)
                {
                    if (column.SqlType == SqlType.Text || column.SqlType == SqlType.NText || column.SqlType == SqlType.Image)
                    { 
                        containsTextNtextImageColumns = true;
                        break;
                    }
                }
                if (containsTextNtextImageColumns)
                {
                    break;
                }
            }
            // The caller places this dictionary under the "datatype-usage" key.
            return new Dictionary<string, object>
            {
                { "contains-text-ntext-image-columns", containsTextNtextImageColumns}
            };
        }
    }
}
