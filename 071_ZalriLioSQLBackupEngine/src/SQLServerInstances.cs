using System.Collections.Generic;
using System.Data;
using System.Data.Sql;

namespace ZalriLio.SQLBackup.Engine
{
    /// <summary>
    /// The SQL Server instances that answer on the local network, as server names (machine, or
    /// machine\instance).
    /// </summary>
    internal static class SQLServerInstances
    {
        public static string[] GetAvailable(bool includeLocal)
        {
            List<string> names = new List<string>();
            DataTable sources = SqlDataSourceEnumerator.Instance.GetDataSources();
            foreach (DataRow row in sources.Rows)
            {
                string name = row["ServerName"] as string;
                string instance = row["InstanceName"] as string;
                if (!string.IsNullOrEmpty(instance))
                    name += "\\" + instance;
                if (!includeLocal && string.Equals(row["ServerName"] as string, System.Environment.MachineName, System.StringComparison.OrdinalIgnoreCase))
                    continue;
                names.Add(name);
            }
            return names.ToArray();
        }
    }
}
