using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using System.Text.RegularExpressions;
using ZalriLio.DalbeBex.Engine.Deployment.SyncScriptGeneration.SqlScriptStatements;
using ZalriLio.Shared.ComparisonInterfaces.Deployment;

namespace ZalriLio.DalbeBex.Engine.Deployment.SyncScriptGeneration.SqlGenerators
{
    /// <summary>
    /// Builds names for recovery tables and hash-tagged temporary objects, keeping every generated
    /// name within the 128-character object name limit.
    /// </summary>
    public class TemporaryObjectNameCreator
    {
        const int c_MaxObjectNameLength = 128;
        const int c_StartTempNumer = 1;

        int m_Number;
        readonly Messages m_Warnings;

        public TemporaryObjectNameCreator(IEnumerable<Table> tables, Messages warnings)
        {
            m_Warnings = warnings;

            // We want to find the highest number that has had a debug table generated for it previously
            // This will check for tables in the form RG_Recovery_X_TableName for the target
            m_Number = FindFirstNumber(tables);
        }

        /// <summary>
        /// Each call takes the next number, so two tables recovered in one deployment never share a
        /// prefix even when their names match.
        /// </summary>
        public string GetTemporaryTableName(string name)
        {
            return GetTempNameWithPrefix("RG_Recovery_", m_Number++, name);
        }

        /// <summary>
        /// The suffix comes from the name itself, so the same prefix and name always give the same
        /// temporary name; an empty or null prefix leaves the name as it is.
        /// </summary>
        public static string GetTemporaryNameWithHash(string prefix, string name)
        {
            if (String.IsNullOrEmpty(prefix))
                return name;
            return GetTempNameWithPrefix(prefix, GetHash(name), name);
        }

        /// <summary>
        /// Returns one more than the highest number already in use, or 1 when there are no tables
        /// or none match. Existing RG_Recovery_3_Orders and RG_Recovery_7_Items give 8.
        /// </summary>
        int FindFirstNumber(IEnumerable<Table> tables)
        {
            if (tables == null)
                return c_StartTempNumer;

            Regex regex = new Regex(@"^RG_Recovery_([0-9]+)_.+");
            // A name needs digits, an underscore and at least one more character to match, so
            // RG_Recovery_5_ alone is not counted.
            var existingTempTables = tables.Select(table => new {table, matches = regex.Match(table.Name)}).Where(a => a.matches.Length > 0).Select(a => a.table);
            if (existingTempTables.Any())
            {
                Collection<int> numbers = new Collection<int>();
                foreach (Table table in existingTempTables)
                {
                    // One warning is added for every leftover recovery table, not one per
                    // deployment.
                    m_Warnings.AddMediumPriorityWarning("PreviousFailedDeploymentDetected", "Target database includes recovered table",
                        "The target database includes a table that was recovered from a failed SQL Compare deployment. You can use recovery tables to restore data lost in a failed deployment.", table);
                    // The group is digits only, but a value above int.MaxValue makes int.Parse
                    // throw.
                    numbers.Add(int.Parse(regex.Match(table.Name).Groups[1].Value));
                }
                return numbers.Max() + 1;
            }
            return c_StartTempNumer;
        }

        static string GetTempNameWithPrefix(string prefix, object temp, string name)
        {
            return TrimLongName(string.Format("{0}{1}_{2}", prefix, temp, name));
        }

        /// <summary>
        /// Cutting at 128 can drop the end of the original name, so two long names that share their
        /// first 128 characters give the same result.
        /// </summary>
        static string TrimLongName(string tempName)
        {
            if (tempName.Length <= c_MaxObjectNameLength)
                return tempName;

            return tempName.Substring(0, c_MaxObjectNameLength);
        }

        /// <summary>
        /// Only the first 4 hex characters of the SHA-1 digest are kept, which is 16 bits, so
        /// different names can end up with the same suffix.
        /// </summary>
        static string GetHash(string name)
        {
            using (SHA1 sha1 = SHA1.Create())
            {
                string hash = GetHash(sha1, name);
                return hash.Substring(0, 4); // we only need 4 chars to identify it.
            }
        }

        static string GetHash(HashAlgorithm hash, string input)
        {
            // Convert the input string to a byte array and compute the hash.
            byte[] data = hash.ComputeHash(Encoding.UTF8.GetBytes(input));

            // Create a new Stringbuilder to collect the bytes
            // and create a string.
            var sBuilder = new StringBuilder();

            // Loop through each byte of the hashed data 
            // and format each one as a hexadecimal string.
            foreach (byte t in data)
                sBuilder.Append(t.ToString("x2"));

            // Return the hexadecimal string.
            return sBuilder.ToString();
        }
    }
}
