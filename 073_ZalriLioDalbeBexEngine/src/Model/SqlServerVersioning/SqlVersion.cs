/*
 * Holds a server's Azure and data-warehouse flags, build number and compatibility level, all set
 * once in the constructor, and maps the build's major number onto the SQLVersion enum.
 */
using ZalriLio.Shared.SQL.Server;

namespace ZalriLio.DalbeBex.Engine.Model.SqlServerVersioning
{
    public class SqlVersion
    {
        public readonly bool IsAzure;
        public readonly bool IsDataWarehouse;
        public readonly System.Version Build;
        public readonly int CompatibilityLevel;

        public SqlVersion(bool isAzure, System.Version build, int compatibilityLevel, bool isDataWarehouse = false)
        {
            CompatibilityLevel = compatibilityLevel;
            Build = build;
            IsAzure = isAzure;
            IsDataWarehouse = isDataWarehouse;
        }

        public SQLVersion GetShuSqlVersion()
        {
            // Majors above 14 clamp to SQL14 and majors below 6 to SQL6; others are cast directly,
            // so major 13 becomes value 13.
            if (Build.Major > 14)
                return SQLVersion.SQL14;

            if (Build.Major < 6)
                return SQLVersion.SQL6;

            return (SQLVersion)Build.Major;
        }
    }
}
