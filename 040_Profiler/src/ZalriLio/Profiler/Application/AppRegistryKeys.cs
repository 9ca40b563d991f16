using Microsoft.Win32;

namespace ZalriLio.Profiler.Application
{
	#region [Class] AppRegistryKeys {This class contains the registry key names used by ZalriLio .Net applications}
	/// <summary>
	/// This class contains the registry key names used by ZalriLio .Net applications.
	/// </summary>
	public static class AppRegistryKeys
	{
		/// <summary>
		/// Gets the subkey name for this application 
		/// </summary>
		public static string SubkeyApplication
		{
			get
			{
				// With AppName "Profiler 5" this gives "Software\ZalriLio\Profiler 5". Because
				// AppName includes the major version, each major version reads its own subkey.
				return @"Software\ZalriLio\" + AppNameFinder.AppName;
			}
		}

		/// <summary>
		/// Gets the value of a name-value pair at the specific subkey, or a default value if the subkey or value name are not present.
		/// </summary>
		/// <param name="valueName">Name of the value that is to be retrieved</param>
		/// <param name="defaultValue">The value to return if the subkey or value name aren't found.</param>
		/// <returns>Value associated with the directory or returns an object containing 0 if the key-value is not found</returns>
		public static object GetRegistryEntry(string valueName, object defaultValue)
		{
			RegistryKey applicationRegistryKey;
			object value;

			// Opened read-only under HKEY_LOCAL_MACHINE. A missing subkey gives null, and the
			// default is returned without reading valueName.
			applicationRegistryKey = Registry.LocalMachine.OpenSubKey(SubkeyApplication);
			if (applicationRegistryKey == null)
			{
				return defaultValue;
			}

			// GetValue returns defaultValue itself when the value name is absent under an existing
			// subkey.
			value = applicationRegistryKey.GetValue(valueName, defaultValue);
			applicationRegistryKey.Close();

			return value;
		}
	}
	#endregion
}
