/*
 * Reads and writes string values under a fixed product key in either the current-user or the
 * local-machine registry hive. Each public get or set method passes a hive flag to one private
 * helper, which picks the hive and the subkey path. For the local-machine hive in a 64-bit
 * process, the helper uses the Wow6432Node path. Security, access and I/O failures are rethrown as
 * RegistryAccessException, with a message naming the hive, key and value.
 */
namespace ZalriLio.Usage.Client.DefaultProviders
{
	using System;
	using System.Diagnostics.CodeAnalysis;
	using System.IO;
	using System.Security;
	using Microsoft.Win32;

	[ExcludeFromCodeCoverage]
	internal sealed class DefaultRegistryProvider : IRegistryProvider
	{
		private const string c_BaseRegKey = @"Software\ZalriLio\Usage";
		private const string c_BaseRegKeyWow6432 = @"Software\Wow6432Node\ZalriLio\Usage";

		public string GetValueCurrentUser(string name)
		{
			return this.GetValue(false, name);
		}

		public string GetValueLocalMachine(string name)
		{
			return this.GetValue(true, name);
		}

		private string GetValue(bool hklm, string name)
		{
			// The Wow6432Node path is chosen only when the hive is HKLM and pointers are 8 bytes
			// wide; HKCU always uses the base key.
			var regKey = hklm && Is64BitProcess ? c_BaseRegKeyWow6432 : c_BaseRegKey;
			try
			{
				using (var key = (hklm ? Registry.LocalMachine : Registry.CurrentUser).OpenSubKey(regKey))
				{
					// If the subkey does not exist, OpenSubKey gives null, so the method returns
					// null instead of throwing; a non-string value is returned through ToString.
					var value = key?.GetValue(name);

					return value?.ToString();
				}
			}
			catch (Exception ex) when (ex is SecurityException || ex is UnauthorizedAccessException || ex is IOException)
			{
				var registryHive = hklm ? @"HKLM:" : @"HKCU:";
				throw new RegistryAccessException($@"An exception occurred while reading from {registryHive}\{regKey}\{name}", ex);
			}
		}

		public void SetValueCurrentUser(string name, string value)
		{
			this.SetValue(false, name, value);
		}

		public void SetValueLocalMachine(string name, string value)
		{
			this.SetValue(true, name, value);
		}

		private void SetValue(bool hklm, string name, string value)
		{
			var regKey = hklm && Is64BitProcess ? c_BaseRegKeyWow6432 : c_BaseRegKey;
			try
			{
				// CreateSubKey opens the subkey if it already exists and creates it otherwise, so
				// the first write also creates the path.
				using (var key = (hklm ? Registry.LocalMachine : Registry.CurrentUser).CreateSubKey(regKey))
				{
					key?.SetValue(name, value);
				}
			}
			catch (Exception ex) when (ex is SecurityException || ex is UnauthorizedAccessException || ex is IOException)
			{
				var registryHive = hklm ? @"HKLM:" : @"HKCU:";
				throw new RegistryAccessException($@"An exception occurred while writing to {registryHive}\{regKey}\{name}", ex);
			}
		}

		private static bool Is64BitProcess => IntPtr.Size == 8;
	}
}
