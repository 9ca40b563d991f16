/*
 * Holds process-wide settings and reads the static data settings file to find which database
 * objects are excluded.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Linq;

namespace ZalriLio.Oracle.DataCompare
{
    /// <summary>
    ///     Utilities
    /// </summary>
    public static class Utils
    {
        public static ApplicationName Application;
        public static bool IsIncludeSourceTables;

        /// <summary>
        /// Returns the names of entries marked not Selected in StaticDataSettings.xml under path; a
        /// missing file or root gives an empty list.
        /// </summary>
        public static List<string> GetExcludedObjects(string path)
        {
            List<string> excludedTables = new List<string>();
            string staticDataSettingsPath = Path.Combine(path, "StaticDataSettings.xml");

            try
            {
                if (File.Exists(staticDataSettingsPath))
                {
                    XDocument doc = XDocument.Load(staticDataSettingsPath);
                    if (doc.Root != null)
                    {
                        // The query is lazy, so a missing Selected or DatabaseObject element, or a
                        // Selected value that is not a boolean, fails inside AddRange, within the
                        // try.
                        IEnumerable<string> tables =
                            from c in doc.Root.Descendants("value")
                            where !(bool)c.Element("Selected")
                            select c.Element("DatabaseObject").Element("Name").Value;
                        excludedTables.AddRange(tables);
                    }
                }
            }
            catch
            {
                // The message is printed and the original exception is rethrown, so callers still
                // see the failure.
                Console.WriteLine("Error: Invalid Static Data config file format (StaticDataSettings.xml).");
                throw;
            }
            return excludedTables;
        }
    }
}
