/*
 * Reads the Visual Studio servicing registry branch into nested sorted dictionaries. GetDataImpl
 * wraps the read in GetDataSafely and uses the same object for summary and detailed.
 * OpenSoftwareSubKey finds the branch under the native or 32-bit view. GetRegistryContent walks it
 * recursively, disposing each opened key after its subtree is read.
 */
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using Microsoft.Win32;

namespace ZalriLio.Usage.Client.Payload.SessionStarted
{
    internal sealed class VisualStudioDataSource : PayloadDataSourceBase
    {

        /// <summary>
        /// Matches subkey names made only of digits, such as "17" but not "17.0" or "Setup";
        /// matching subkeys are skipped.
        /// </summary>
        private static readonly Regex s_IntegerPattern = new Regex(@"^\d+$", RegexOptions.CultureInvariant);

        public VisualStudioDataSource(OnDataError onError) : base(true, onError)
        {
        }

        protected override PayloadData GetDataImpl()
        {
            var servicing = new
            {
                servicing = GetDataSafely(GetVisualStudioServicingRegistryContent)
            };
            return new PayloadData(servicing, servicing);

        }

        private IDictionary<string, object> GetVisualStudioServicingRegistryContent()
        {
            using (var subKey = OpenSoftwareSubKey(@"Microsoft\DevDiv\vs\Servicing"))
            {
                return GetRegistryContent(subKey);
            }
        }

        /// <summary>
        /// Values are added first, then each non-numeric subkey as a nested dictionary under its
        /// name. A null key returns null, and a subkey that fails to open is left out.
        /// </summary>
        private IDictionary<string, object> GetRegistryContent(RegistryKey registryKey)
        {
            if (registryKey == null)
            {
                return null;
            }

            var result = new SortedDictionary<string, object>();

            foreach (var valueName in registryKey.GetValueNames())
            {
                result.Add(valueName, registryKey.GetValue(valueName));
            }

            foreach (var subKeyName in registryKey.GetSubKeyNames().Where(x => !s_IntegerPattern.IsMatch(x)))
            {
                using (var subKey = registryKey.OpenSubKey(subKeyName))
                {
                    if (subKey != null)
                    {
                        result.Add(subKeyName, GetRegistryContent(subKey));
                    }
                }
            }

            return result;
        }

        private static RegistryKey OpenSoftwareSubKey(string subKeyName)
        {
            // The native SOFTWARE path is tried first, and the Wow6432Node path only when the
            // native one is missing.
            return Microsoft.Win32.Registry.LocalMachine.OpenSubKey($@"SOFTWARE\{subKeyName}")
                   ?? Microsoft.Win32.Registry.LocalMachine.OpenSubKey($@"SOFTWARE\Wow6432Node\{subKeyName}");
        }


    }
}
