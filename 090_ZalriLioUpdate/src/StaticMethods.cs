using System;
using System.Globalization;
using Microsoft.Win32;
using ZalriLio.Update.Client.Registry;
using ZalriLio.Update.Client.UpdateServer;

namespace ZalriLio.Update
{
	/// <summary>
	/// Settings of the check for updates, kept per product and major version under the update
	/// client's registry key (HKEY_CURRENT_USER\Software\ZalriLio\Update\product\major).
	/// </summary>
	internal static class StaticMethods
	{
		static readonly IZalriLioRegistryProvider registry = new ZalriLioRegistryProvider();

		static string ProductKey(string productName, int majorVersion)
		{
			return string.Format(CultureInfo.InvariantCulture, @"{0}\{1}\{2}", RegistryUpdateSettings.KeyLocation, productName, majorVersion);
		}

		static string Read(string keyLocation, string name)
		{
			return registry.GetValue(RegistryHive.CurrentUser, keyLocation, name) as string;
		}

		/// <summary>
		/// The serial number the user has stored for the products, or an empty string.
		/// </summary>
		internal static string GetLicenseKey()
		{
			return Read(RegistryUpdateSettings.KeyLocation, "SerialNumber") ?? string.Empty;
		}

		internal static string GetMachineID(string productName, int majorVersion)
		{
			string id = Read(ProductKey(productName, majorVersion), "MachineID");
			if (string.IsNullOrEmpty(id))
			{
				id = Guid.NewGuid().ToString();
				registry.SetValue(RegistryHive.CurrentUser, ProductKey(productName, majorVersion), "MachineID", id);
			}
			return id;
		}

		internal static DateTime GetLastCheckTime(string productName, int majorVersion)
		{
			long ticks;
			return long.TryParse(Read(ProductKey(productName, majorVersion), "LastCheckTime"), NumberStyles.Integer, CultureInfo.InvariantCulture, out ticks)
				? new DateTime(ticks) : DateTime.MinValue;
		}

		internal static void SetLastCheckTime(DateTime time, string productName, int majorVersion)
		{
			registry.SetValue(RegistryHive.CurrentUser, ProductKey(productName, majorVersion), "LastCheckTime", time.Ticks.ToString(CultureInfo.InvariantCulture));
		}

		/// <summary>
		/// Days between automatic checks, or -1 when automatic checking is off.
		/// </summary>
		internal static int GetTimeBetweenChecks(string productName, int majorVersion)
		{
			int days;
			return int.TryParse(Read(ProductKey(productName, majorVersion), "TimeBetweenChecks"), NumberStyles.Integer, CultureInfo.InvariantCulture, out days) ? days : -1;
		}

		/// <summary>
		/// Whether the product is on the user's list of products checked at startup.
		/// </summary>
		internal static bool IsBlackListed(string productName, int majorVersion)
		{
			bool agreed;
			return bool.TryParse(Read(ProductKey(productName, majorVersion), "AutoCheck"), out agreed) && agreed;
		}

		internal static bool IsInDebugMode()
		{
			bool test;
			return bool.TryParse(Read(RegistryUpdateSettings.KeyLocation, "TestMode"), out test) && test;
		}
	}
}
