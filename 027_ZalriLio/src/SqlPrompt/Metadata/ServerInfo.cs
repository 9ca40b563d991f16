/*
 * Works out which SQL Server release a connection talks to and answers feature questions from that
 * result. Version parses the major number of the connection's version string. For Sql2008 and
 * later it runs SERVERPROPERTY('EngineEdition') and remaps edition 5 to an Azure value and edition
 * 6 to PDW. The capability checks are pure functions of ServerVersion, using the IsAzure extension
 * from ServerVersionUtils.
 */
using System;
using System.Data;
using System.Data.SqlClient;

namespace ZalriLio.SqlPrompt.Metadata
{
    public static class ServerInfo
    {
        /// <summary>
        /// A connection that is not open throws InvalidOperationException before the try, so that
        /// exception reaches the caller. Any failure inside the try, including the query or the int
        /// cast, yields Unknown.
        /// </summary>
        public static ServerVersion Version(SqlConnection conn)
        {
            if (conn.State != ConnectionState.Open)
                throw new InvalidOperationException();

            try
            {
                var version = ServerVersionUtils.FromSqlServerVersionString(conn.ServerVersion);

                // Compares the enum's underlying values, so every member whose value is at or
                // above Sql2008 runs the query.
                if (version >= ServerVersion.Sql2008)
                {
                    using (var cmd = new SqlCommand("SELECT SERVERPROPERTY ('EngineEdition')", conn))
                    {
                        var engineEdition = (int)cmd.ExecuteScalar();

                        if (engineEdition == 5)
                        {
                            // E.g. a version string starting "11." with edition 5 gives
                            // SqlAzureV11, while one starting "12." gives SqlAzureV12.
                            switch (version)
                            {
                                case ServerVersion.Sql2008:
                                case ServerVersion.Sql2012:
                                    return ServerVersion.SqlAzureV11;
                                default:
                                    return ServerVersion.SqlAzureV12;
                            }
                        }

                        if (engineEdition == 6)
                            return ServerVersion.PDW;
                    }
                }
                // Editions other than 5 and 6 keep the parsed version.
                return version;
            }
            catch (Exception)
            {
            }
            return ServerVersion.Unknown;
        }

        public static bool CanLinkToOtherServers(ServerVersion version)
        {
            return version != ServerVersion.Unknown
                && !version.IsAzure()
                && version != ServerVersion.PDW;
        }

        public static bool CanListCollations(ServerVersion version)
        {
            return version != ServerVersion.Unknown
                && version != ServerVersion.PDW;
        }

        /// <summary>
        /// Relies on the enum's value order: any value above Sql2000 counts, except SqlAzureV11.
        /// </summary>
        public static bool HasPartitionScheme(ServerVersion version)
        {
            return version > ServerVersion.Sql2000
                && version != ServerVersion.SqlAzureV11;
        }

        /// <summary>
        /// Unknown and Sql2000 are rejected outright; other versions pass unless they are Azure or
        /// PDW.
        /// </summary>
        public static bool CanRetrieveLogins(ServerVersion version)
        {
            switch (version)
            {
                case ServerVersion.Unknown:
                case ServerVersion.Sql2000:
                    return false;
                default:
                    return !version.IsAzure() && version != ServerVersion.PDW;
            }
        }
    }

    public static class ServerVersionUtils
    {
        public static bool IsAzure(this ServerVersion version)
        {
            return version == ServerVersion.SqlAzureV11 || version == ServerVersion.SqlAzureV12;
        }

        /// <summary>
        /// Only the part before the first dot matters: "13.0.5026.0" gives 13 and so Sql2016. A
        /// major outside 8 to 14, or a non-numeric first part, leaves Unknown.
        /// </summary>
        public static ServerVersion FromSqlServerVersionString(string versionNumber)
        {
            var version = ServerVersion.Unknown;
            var versionNumberParts = versionNumber.Split('.');
            if (versionNumberParts.Length > 0)
            {
                int major;
                if (int.TryParse(versionNumberParts[0], out major))
                {
                    switch (major)
                    {
                        case 8:
                            version = ServerVersion.Sql2000;
                            break;
                        case 9:
                            version = ServerVersion.Sql2005;
                            break;
                        case 10:
                            version = ServerVersion.Sql2008;
                            break;
                        case 11:
                            version = ServerVersion.Sql2012;
                            break;
                        case 12:
                            version = ServerVersion.Sql2014;
                            break;
                        case 13:
                            version = ServerVersion.Sql2016;
                            break;
                        case 14:
                            version = ServerVersion.Sql2017;
                            break;
                    }
                }
            }

            return version;
        }
    }
}
