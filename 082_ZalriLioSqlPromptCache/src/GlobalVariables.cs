/*
 * Loads name/value pairs for global variables from an embedded text resource on first request and
 * caches the dictionary for later calls.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;

namespace ZalriLio.SqlPrompt.Cache
{
    public static class GlobalVariables
    {
        private static IDictionary<string, string> m_globalVariables;

        public static IDictionary<string, string> GetGlobalVariables()
        {
            if (m_globalVariables == null)
            {
                var currentAssembly = Assembly.GetExecutingAssembly();
                using (Stream stream = currentAssembly.GetManifestResourceStream("ZalriLio.SqlPrompt.Cache.GlobalVariables.txt"))
                using (var reader = new StreamReader(stream))
                {
                    var globalVariables = new Dictionary<string, string>();

                    string line;
                    while ((line = reader.ReadLine()) != null)
                    {
                        // Each line is split on single spaces: the first field is the key and the
                        // second the value, and any further fields are dropped. A line with no
                        // space throws, and a duplicate key makes Add throw.
                        var fields = line.Split(' ');
                        globalVariables.Add(fields[0], fields[1]);
                    }
                    // Stored only after the whole resource is read, so if reading throws, the
                    // cache stays null and the next call retries.
                    m_globalVariables = globalVariables;
                    return globalVariables;
                }
            }
            return m_globalVariables;
        }
    }
}
