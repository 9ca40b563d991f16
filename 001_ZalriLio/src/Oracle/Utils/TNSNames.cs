/*
 * Discovers installed Oracle client homes once, in the static constructor, and answers queries
 * about them from that snapshot. Only homes that the Devart provider reports with a non-empty
 * client version are kept, sorted by name. On non-Windows platforms, or when the provider's home
 * list can't be read, the snapshot is empty. TNS aliases are not cached: GetTNSEntries asks the
 * provider for the home's path on each call and hands it to TnsNamesAliasParser.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Runtime.InteropServices;
using SharedUtils = ZalriLio.Logging.SharedUtilsLog.SharedUtils;
using ZalriLio.Oracle.Utils.ZalriLio.Oracle.Utils;

namespace ZalriLio.Oracle.Utils
{
    public static class TNSNames
    {
        private const string Tag = "TNS";

        private static readonly ReadOnlyCollection<Home> s_Homes;
        private static readonly string s_DefaultHome;

        static TNSNames()
        {
            // Currently, we do not support connecting to an Oracle database from non-Windows platforms (e.g. Linux and MacOS).
            // The extension still needs to be loaded from those platforms, so we silently return an empty list in this case.
            if (!RuntimeInformation.IsOSPlatform(OSPlatform.Windows))
            {
                SharedUtils.Logging.Logger.LogTrace(Tag, "Not on Windows, so not attempting to get TNS Names data");
                // s_DefaultHome stays null here and on the error path below.
                s_Homes = Array.AsReadOnly(Array.Empty<Home>());
                return;
            }
            
            SharedUtils.Logging.Logger.LogTrace(Tag, "PATH = {0}", Environment.GetEnvironmentVariable("PATH"));
            SharedUtils.Logging.Logger.LogTrace(Tag, "TNS_ADMIN = {0}", Environment.GetEnvironmentVariable("TNS_ADMIN"));
            SharedUtils.Logging.Logger.LogTrace(Tag, "ORA_TZFILE = {0}", Environment.GetEnvironmentVariable("ORA_TZFILE"));
            SharedUtils.Logging.Logger.LogTrace(Tag, "ORACLE_HOME = {0}", Environment.GetEnvironmentVariable("ORACLE_HOME"));

            Devart.Data.Oracle.OracleHomeCollection homeCollection;
            try
            {
                homeCollection = Devart.Data.Oracle.OracleConnection.Homes;
            }
            catch (Exception ex)
            {
                SharedUtils.Logging.Logger.LogError(Tag, ex, "Unable to obtain list of oracle homes");
                s_Homes = Array.AsReadOnly(new Home[0]);
                return;
            }

            var homeList = new List<Home>(homeCollection.Count);

            foreach (var home in homeCollection.OrderBy(h => h.Name))
            {
                bool clientVersionAvailable;
                // A FileNotFoundException while reading ClientVersion drops the home. Any other
                // exception escapes the static constructor, after which every use of TNSNames
                // throws TypeInitializationException.
                try
                {
                    clientVersionAvailable = !string.IsNullOrEmpty(home.ClientVersion);
                }
                catch (System.IO.FileNotFoundException)
                {
                    clientVersionAvailable = false;
                }

                if (clientVersionAvailable)
                    homeList.Add(new Home(home.Name, home.ClientVersion));
            }

            // Taken from the provider's full collection, not the filtered list. Only when it is
            // empty does the first sorted home with a client version become the default, or null
            // if there is none.
            s_DefaultHome = homeCollection.DefaultHome.Name ?? string.Empty;

            s_Homes = homeList.AsReadOnly();

            if (string.IsNullOrEmpty(s_DefaultHome))
                s_DefaultHome = homeList.Count > 0 ? homeList[0].Name : null;
        }

        public static ReadOnlyCollection<string> OracleHomes
        {
            // Builds a new list of names on each access.
            get { return s_Homes.Select(h => h.Name).ToList().AsReadOnly(); }
        }

        public static bool OracleClientAvailable
        {
            get { return s_Homes.Count > 0; }
        }

        public static string DefaultHome
        {
            get { return s_DefaultHome; }
        }

        public static String[] GetTNSEntries(string oracleHome)
        {
			if (oracleHome == null)
				throw new ArgumentNullException("oracleHome");

            try
            {
                // The home is looked up again in the provider by name; any exception here is
                // logged and yields an empty array rather than propagating.
                return TnsNamesAliasParser.CreateWithFilePath(Devart.Data.Oracle.OracleConnection.Homes[oracleHome]?.Path).GetTnsEntries();
            }
            catch (Exception ex)
            {
                SharedUtils.Logging.Logger.LogError(Tag, ex, "Unable to read TNS entries");
                return new String[0];
            }
        }

        public static string GetOracleClientVersion(string oracleHome)
        {
			string clientVersion = null;
			if (oracleHome != null)
			{
				// Matches names exactly and case-sensitively against the filtered homes; a null
				// name or no match gives "unknown".
				var currentHome = s_Homes.FirstOrDefault(x => string.Equals(x.Name, oracleHome, StringComparison.Ordinal));

                clientVersion = currentHome?.ClientVersion;
            }
			return clientVersion ?? "unknown";
		}
    }
}
