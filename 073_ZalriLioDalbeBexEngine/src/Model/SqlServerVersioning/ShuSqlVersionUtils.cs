/*
 * Multiplies a SQLVersion's numeric value by ten to give a compatibility level, so 13 gives 130.
 */
namespace ZalriLio.DalbeBex.Engine.Model.SqlServerVersioning
{
    using ZalriLio.Shared.SQL.Server;

    public static class ShuSqlVersionUtils
    {
        public static int GetCompatibilityLevelFromShuSqlVersion(SQLVersion shuSqlVersion)
        {
            return (int)shuSqlVersion * 10;
        }
    }
}
