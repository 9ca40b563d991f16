/*
 * Builds a SqlVersion from script database information. It uses the exact server version number
 * when one is present, and otherwise falls back to a well-known version chosen from the Azure flag
 * and the database version.
 */
using ZalriLio.DalbeBex.Engine.ReadFromFolder;
using ZalriLio.DalbeBex.Engine.Model.SqlServerVersioning;

namespace ZalriLio.DalbeBex.Engine
{
    public static class ScriptDatabaseInformationExtensions
    {
        public static SqlVersion GetSqlVersionDetails(this ScriptDatabaseInformation databaseInformation)
        {
            SqlVersion sqlVersion;

            // The null check chooses the path, and in the first branch the compatibility level is
            // derived from SQLServerDBVersion.
            if (null != databaseInformation.ServerVersionNumber)
            {
                sqlVersion = new SqlVersion(databaseInformation.IsAzure, databaseInformation.ServerVersionNumber, ShuSqlVersionUtils.GetCompatibilityLevelFromShuSqlVersion(databaseInformation.SQLServerDBVersion), false);
            }
            else
            {
                sqlVersion = WellKnownSqlVersions.CreateFromAzurenessAndShuVersion(databaseInformation.IsAzure, databaseInformation.SQLServerDBVersion);
            }
            return sqlVersion;
        }
    }
}
