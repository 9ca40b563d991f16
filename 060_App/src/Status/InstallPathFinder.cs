/*
 * Reads the install Path value from the application's LocalMachine key, trying the Wow6432Node key
 * when the first is absent. A missing key, a missing value or any exception gives null.
 */
namespace Status
{
	internal class InstallPathFinder
	{
		public static string GetInstallPath()
		{
			string result;
			try
			{
				Microsoft.Win32.RegistryKey registryKey = Microsoft.Win32.Registry.LocalMachine.OpenSubKey(RegistrySettings.SubkeyApplication);
				if (registryKey == null)
				{
					registryKey = Microsoft.Win32.Registry.LocalMachine.OpenSubKey(RegistrySettings.WowSubkeyApplication);
				}
				if (registryKey == null)
				{
					result = null;
				}
				else
				{
					// A value that isn't a string makes the cast throw, and the catch turns that
					// into null.
					string text = (string)registryKey.GetValue("Path", null);
					registryKey.Close();
					result = text;
				}
			}
			catch
			{
				result = null;
			}
			return result;
		}
	}
}
