using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Sql;
using System.Threading;
using Microsoft.Win32;

namespace ZalriLio.Shared.SQL.Server
{
    /// <summary>
    /// The SQL Server instances installed on this machine (registry) and those that answer on the
    /// local network, as server names (machine, or machine\instance).
    /// </summary>
    public static class SQLServerInstances
    {
        private static readonly object s_Lock = new object();
        private static string[] s_Available;
        private static Thread s_Lookup;

        /// <summary>
        /// Starts the lookup in the background, so the first GetAvailable need not wait for the
        /// whole network to answer.
        /// </summary>
        public static void Init()
        {
            lock (s_Lock)
            {
                if (s_Lookup != null || s_Available != null)
                    return;
                s_Lookup = new Thread(delegate()
                {
                    try { Lookup(); }
                    catch (Exception) { }
                });
                s_Lookup.IsBackground = true;
                s_Lookup.Start();
            }
        }

        /// <summary>
        /// The list found last time (waiting for a lookup Init started), or a fresh one when
        /// forceRefresh is set or none was found yet.
        /// </summary>
        public static string[] GetAvailable(bool forceRefresh)
        {
            Thread lookup = s_Lookup;
            if (lookup != null)
                lookup.Join();
            if (forceRefresh || s_Available == null)
                Lookup();
            return s_Available;
        }

        private static void Lookup()
        {
            List<string> names = new List<string>();
            using (RegistryKey key = Microsoft.Win32.Registry.LocalMachine.OpenSubKey(@"SOFTWARE\Microsoft\Microsoft SQL Server"))
            {
                string[] installed = key == null ? null : key.GetValue("InstalledInstances") as string[];
                if (installed != null)
                {
                    foreach (string instance in installed)
                        Add(names, string.Equals(instance, "MSSQLSERVER", StringComparison.OrdinalIgnoreCase) ? Environment.MachineName : Environment.MachineName + "\\" + instance);
                }
            }
            DataTable sources;
            try
            {
                sources = SqlDataSourceEnumerator.Instance.GetDataSources();
            }
            catch (NotImplementedException)
            {
                // Mono's System.Data has no network browsing: only the local instances are listed.
                sources = new DataTable();
            }
            foreach (DataRow row in sources.Rows)
            {
                string name = row["ServerName"] as string;
                string instance = row["InstanceName"] as string;
                if (!string.IsNullOrEmpty(instance))
                    name += "\\" + instance;
                Add(names, name);
            }
            names.Sort(StringComparer.OrdinalIgnoreCase);
            lock (s_Lock)
            {
                s_Available = names.ToArray();
                s_Lookup = null;
            }
        }

        private static void Add(List<string> names, string name)
        {
            foreach (string known in names)
            {
                if (string.Equals(known, name, StringComparison.OrdinalIgnoreCase))
                    return;
            }
            names.Add(name);
        }
    }
}
