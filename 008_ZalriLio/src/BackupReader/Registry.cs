/*
 * Reads and writes string settings under a fixed per-user registry key; off Windows, Get returns
 * the given default and Set does nothing.
 */
using System;
using Microsoft.Win32;
using System.Runtime.InteropServices;

namespace ZalriLio.BackupReader
{
	internal static class Registry
	{
		private const string REGISTRY_ROOT = "Software\\ZalriLio\\SQL Backup Reader 1";

		public static string Get(string key)
		{
			return Get(key, null);
		}

		public static string Get(string key, string defaultValue)
		{
			// Only get registry values on windows platform, return default value otherwise
			if (RuntimeInformation.IsOSPlatform(OSPlatform.Windows))
			{
				try
				{
					RegistryKey rootKey = Microsoft.Win32.Registry.CurrentUser.OpenSubKey(REGISTRY_ROOT);

					if (rootKey != null)
					{
						using (rootKey)
						{
							// A value missing from an existing key also yields the default, and
							// any stored value is returned as text.
							object value = rootKey.GetValue(key, defaultValue);

							return ((value == null) ? (null) : value.ToString());
						}
					}
				}
				catch
				{
				}
			}

			// Reached when the key is absent, when reading throws or when the platform is not
			// Windows.
			return defaultValue;
		}

		public static void Set(string key, string value)
		{
			// Only save registry values on windows platform
			if (RuntimeInformation.IsOSPlatform(OSPlatform.Windows))
			{
				try
				{
					RegistryKey rootKey = Microsoft.Win32.Registry.CurrentUser.OpenSubKey(REGISTRY_ROOT, true);

					if (rootKey == null)
					{
						// The key is created on first save, and failures are rethrown as
						// BackupReaderException.
						rootKey = Microsoft.Win32.Registry.CurrentUser.CreateSubKey(REGISTRY_ROOT);
					}

					using (rootKey)
					{
						rootKey.SetValue(key, value, RegistryValueKind.String);
					}
				}
				catch (Exception e)
				{
					throw new BackupReaderException("Error saving value to registry: " + e.Message, e);
				}
			}
		}
	}
}
