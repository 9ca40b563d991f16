/*
 * Builds the application's LocalMachine registry paths, in normal and Wow6432Node form, from
 * ProductInfo.AppName, and reads a named value with a caller-supplied default.
 */
using Microsoft.Win32;

namespace Status
{
	internal sealed class RegistrySettings
	{
		private RegistrySettings()
		{
		}

		public static string SubkeyApplication
		{
			get
			{
				return "Software\\ZalriLio\\" + ProductInfo.AppName;
			}
		}

		public static string WowSubkeyApplication
		{
			get
			{
				return "Software\\Wow6432Node\\ZalriLio\\" + ProductInfo.AppName;
			}
		}

		public static object GetRegistryValue(string name, object defaultValue)
		{
			object value;
			// Only the normal key is opened here, unlike InstallPathFinder. A missing key or value
			// returns defaultValue, and the using block closes the key.
			using (RegistryKey registryKey = Registry.LocalMachine.OpenSubKey(RegistrySettings.SubkeyApplication))
			{
				if (registryKey == null)
				{
					value = defaultValue;
				}
				else
				{
					value = registryKey.GetValue(name, defaultValue);
				}
			}
			return value;
		}
	}
}
