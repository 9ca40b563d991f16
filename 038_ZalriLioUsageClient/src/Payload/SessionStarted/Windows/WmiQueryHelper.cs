/*
 * Runs WQL SELECT queries for chosen properties of a WMI class, either requiring exactly one
 * result or returning all of them.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Management;

namespace ZalriLio.Usage.Client.Payload.SessionStarted.Windows
{
    internal static class WmiQueryHelper
    {
        public static ManagementObject QueryWmiForSingleResult(string wmiClassName, string[] desiredProperties)
        {
            // The property names are joined with commas into the SELECT list, e.g. "SELECT
            // Manufacturer,Model FROM Win32_ComputerSystem".
            using (var searcher = new ManagementObjectSearcher($@"SELECT {string.Join(",", desiredProperties)} FROM {wmiClassName}"))
            {
                var results = searcher.Get().Cast<ManagementObject>().ToList();
                // Zero results and more than one result both throw, with the count in the message.
                if (results.Count != 1)
                {
                    throw new InvalidOperationException("Querying for " + wmiClassName + ", was expecting " +
                                                        $"a single result back, but got {results.Count} results");
                }
                return results.First();
            }
        }

        public static IEnumerable<ManagementObject> QueryWmiForMultipleResults(string wmiClassName, string[] desiredProperties)
        {
            using (var searcher = new ManagementObjectSearcher($@"SELECT {string.Join(",", desiredProperties)} FROM {wmiClassName}"))
            {
                // The results are copied into a list before the searcher is disposed, so callers
                // enumerate a finished collection.
                return searcher.Get().Cast<ManagementObject>().ToList();
            }
        }

    }

}
