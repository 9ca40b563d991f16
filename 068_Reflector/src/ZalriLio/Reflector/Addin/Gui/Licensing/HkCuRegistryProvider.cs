/*
 * Registry provider that sends LocalMachine requests to the current user's hive and turns off the
 * 32-bit node for both hives.
 */
using System;
using Microsoft.Win32;
using ZalriLio.Licensing.Client.Providers;

namespace ZalriLio.Reflector.Addin.Gui.Licensing
{
	/// <summary>
	/// A registry provider that reads from HKEY_CURRENT_USER using the primary registry view
	/// </summary>
	public class HkCuRegistryProvider : RegistryProvider
	{
		public override bool CreateKey(RegistryHive hive, string keyLocation)
		{
			// Any exception while creating a ClassesRoot key is reported as success.
			if (hive == RegistryHive.ClassesRoot)
			{
				try
				{
					return base.CreateKey(hive, keyLocation);
				}
				catch (Exception)
				{
					return true;
				}
			}
			return base.CreateKey(hive, keyLocation);
		}

		public override bool UseWow6432Node(RegistryHive hive)
		{
			if (hive == RegistryHive.CurrentUser || hive == RegistryHive.LocalMachine)
				return false;
			return base.UseWow6432Node(hive);
		}

		protected override RegistryKey GetHive(RegistryHive hive)
		{
			switch (hive)
			{
				case RegistryHive.ClassesRoot: return Registry.ClassesRoot;
				// LocalMachine maps to the current user's hive, and any hive other than these
				// three throws ArgumentOutOfRangeException.
				case RegistryHive.LocalMachine: return Registry.CurrentUser;
				case RegistryHive.CurrentUser: return Registry.CurrentUser;
				default: throw new ArgumentOutOfRangeException("hive");
			}
		}
	}
}
