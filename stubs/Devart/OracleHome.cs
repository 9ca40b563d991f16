// Stands in for Devart.Data.Oracle's Oracle-home list. The real provider reads the client homes
// from the Windows registry; this stand-in takes one home from the ORACLE_HOME environment variable
// (named by ORACLE_HOME_NAME, else "OraHome"), with its client version from ORACLE_CLIENT_VERSION.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace Devart.Data.Oracle
{
    public class OracleHome
    {
        public OracleHome(string name, string path, string clientVersion)
        {
            Name = name;
            Path = path;
            ClientVersion = clientVersion;
        }

        public string Name { get; }
        public string Path { get; }
        public string ClientVersion { get; }
    }

    public class OracleHomeCollection : IEnumerable<OracleHome>
    {
        readonly List<OracleHome> m_Homes;

        public OracleHomeCollection(IEnumerable<OracleHome> homes)
        {
            m_Homes = homes.ToList();
        }

        internal static OracleHomeCollection FromEnvironment()
        {
            var path = Environment.GetEnvironmentVariable("ORACLE_HOME");
            var homes = new List<OracleHome>();
            if (!string.IsNullOrEmpty(path))
                homes.Add(new OracleHome(Environment.GetEnvironmentVariable("ORACLE_HOME_NAME") ?? "OraHome", path,
                    Environment.GetEnvironmentVariable("ORACLE_CLIENT_VERSION")));
            return new OracleHomeCollection(homes);
        }

        public int Count => m_Homes.Count;

        /// <summary>The first home, or a home with no name when there is none.</summary>
        public OracleHome DefaultHome => m_Homes.FirstOrDefault() ?? new OracleHome(null, null, null);

        /// <summary>The home of that name (case ignored), or null.</summary>
        public OracleHome this[string name] => m_Homes.FirstOrDefault(h => string.Equals(h.Name, name, StringComparison.OrdinalIgnoreCase));

        public IEnumerator<OracleHome> GetEnumerator() => m_Homes.GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }
}
