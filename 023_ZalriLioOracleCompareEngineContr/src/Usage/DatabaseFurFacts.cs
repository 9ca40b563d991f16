/*
 * Gathers analytics facts about one side of a comparison into a string-keyed dictionary. It always
 * records the data source type. For live connections it adds whether the user is a DBA, the server
 * version, a cloud hosting guess and the Oracle client version. Object counts and per-kind data
 * file counts are added when supplied. The public entry point never throws, and hosting is
 * inferred from patterns in the connection string plus, for AWS, the schema names.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using Devart.Data.Oracle;
using ZalriLio.Oracle.Compare.EngineController.Shared.DataSources;
using ZalriLio.Oracle.Common;
using ZalriLio.Oracle.Common.ObjectModel;
using ZalriLio.Oracle.Utils;

namespace ZalriLio.Oracle.Compare.EngineController.Shared.Usage
{
    public static class DatabaseFurFacts
    {
        public static Dictionary<string, object> GetPropertiesForDatabase(
            DataSource source, 
            IOracleDatabase registeredDatabase,
            Dictionary<string, object> dataFileFurPayload,
            IDatabaseAdapterFactory databaseAdapterFactory)
        {
            try
            {
                return GetPropertiesForDatabaseInner(source, registeredDatabase, dataFileFurPayload, databaseAdapterFactory);
            }
            catch (Exception e)
            {
                // Partial results are discarded: even one failing lookup late in the inner method
                // yields only an "Error" entry holding the full exception text.
                return new Dictionary<string, object> { { "Error", e.ToString() } };
            }
        }

        private static Dictionary<string, object> GetPropertiesForDatabaseInner(
            DataSource source, 
            IOracleDatabase registeredDatabase, 
            Dictionary<string, object> dataFileFurPayload,
            IDatabaseAdapterFactory databaseAdapterFactory)
        {
            var result = new Dictionary<string, object>();

            result.Add("datasource-type", source.DataSourceType);

            // Only live sources get these four entries; other sources produce just the type,
            // counts and file counts.
            if (source is LiveDataSource liveDataSource)
            {
                result.Add("dba-user", DatabaseUtils.IsDbaUser(liveDataSource, databaseAdapterFactory));
                result.Add("database-version", DatabaseUtils.GetDbVersion(liveDataSource, databaseAdapterFactory));
                result.Add("database-hosting", GetCloudDatabaseHosting(
                        liveDataSource.ConnectionString,
                        DatabaseUtils.GetSchemasFromDataSource(liveDataSource, databaseAdapterFactory)));

                // TNS sources use their own Oracle home; other live sources fall back to the
                // default home.
                var oracleHome = source is LiveTnsDataSource liveTnsDataSource ? liveTnsDataSource.OracleHome : TNSNames.DefaultHome;
                result.Add("oracle-client", TNSNames.GetOracleClientVersion(oracleHome));
            }

            // A null registered database or null counts leaves both count entries out.
            var objectCounts = registeredDatabase?.GetObjectCounts();
            if (objectCounts != null)
            {
                result.Add("total-object-count", objectCounts.Values.Sum());
                result.Add("object-count-by-type", objectCounts);
            }

            if (dataFileFurPayload != null)
            {
                foreach (var dataFileFurKeyValuePair in dataFileFurPayload)
                {
                    // Each key gets a "-file-count" suffix; for example, "table" becomes
                    // "table-file-count".
                    result.Add($"{dataFileFurKeyValuePair.Key}-file-count", dataFileFurKeyValuePair.Value);
                }
            }

            return result;
        }

        public static string GetCloudDatabaseHosting(string connectionString, Schema[] schemas)
        {
            const string awsKey = "aws";

            // The patterns are unanchored and their dots are unescaped, so they match anywhere in
            // the connection string and each dot matches any character.
            var dnsRegexToDatabaseHostingTypeDictionary = new Dictionary<string, string>
            {
                {@".+.azure.com", "azure-vm"},
                {@".+.rds..*amazon.+\.com(.\w+)?", awsKey}
            };

            // The first matching pattern wins. With no match, the default pair's null value turns
            // into "local".
            var database = dnsRegexToDatabaseHostingTypeDictionary
                .FirstOrDefault(keyValuePair =>
                    new Regex(keyValuePair.Key, RegexOptions.IgnoreCase).IsMatch(connectionString)).Value ?? "local";

            if (database.Equals(awsKey, StringComparison.InvariantCultureIgnoreCase))
            {
                // An AWS match is split by schema names: any schema whose name contains "RDSADMIN"
                // (case-sensitive) gives "aws-rds", otherwise the result is "aws-vm".
                return schemas.Any(s => s.SchemaName.Contains("RDSADMIN")) ? "aws-rds" : "aws-vm";
            }

            return database;
        }
    }
}
